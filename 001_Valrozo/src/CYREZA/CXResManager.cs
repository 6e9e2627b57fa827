/*
 * Wraps .NET ResourceManager lookups for the strings and images of one resource type, and keeps
 * two image caches. Names without a file extension are read from the main application resources
 * and cached when found. Names with an extension are treated as file paths, loaded from disk only
 * when at most 16 by 16 pixels, and cached, optionally including a null result so a missing file
 * is not probed again. ClearExternalImageCache disposes and clears only the external cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Valrozo.CYREZA.IO;

namespace Valrozo.CYREZA {

	////////
	// Class CXResManager
	//
	public class CXResManager {
		private ResourceManager strManager;
		private ResourceManager imgManager;
		/// <summary>
		/// Set only when constructed as the main manager; without it every internal cached image
		/// lookup returns null.
		/// </summary>
		private ResourceManager m_mainResMan;
		private Dictionary<string, Image> m_internalImagesCache;
		private Dictionary<string, Image> m_externalImagesCache;


		////////
		// Constructor
		//
		internal CXResManager( string aTypeName, Assembly anAssembly, bool isMainResMan) {
			strManager=new ResourceManager( aTypeName, anAssembly);
			imgManager=strManager;
			if (isMainResMan) {
				m_mainResMan=new ResourceManager( "Valrozo.AppResources", anAssembly);
			}
			else {
				m_mainResMan=null;
			}
			m_internalImagesCache=new Dictionary<string, Image>( 100);
			m_externalImagesCache=new Dictionary<string, Image>( 20);
		}//Constructor
		
		
		////
		// GetString
		//
		public string GetString( CultureInfo cInfo, string name, bool nameAsDefault) {
			// When nothing is found, returns the name with a "noResMan_" or "noRes_" prefix as a
			// visible placeholder if nameAsDefault is set, and null otherwise. A null culture
			// makes ResourceManager use the current UI culture.
			string resStr=null;
			if (strManager==null) {
				if (nameAsDefault) resStr="noResMan_"+name;
			}
			else {
				resStr=strManager.GetString( name, cInfo);
				if (resStr==null && nameAsDefault) resStr="noRes_"+name;
			}
			return resStr;
		}//GetString
		
		
		public string GetString( CultureInfo cInfo, string name) {
			return GetString( cInfo, name, true);
		}//GetString
		
		
		public string GetString( string name, bool nameAsDefault) {
			return GetString( (CultureInfo)null, name, nameAsDefault);
		}//GetString
		
		
		public string GetString( string name) {
			return GetString( name, true);
		}//GetString
		
		
		////
		// GetImage
		//
		public Image GetImage( string aName) {
			Image anImage=null;
			if (aName!=null && aName.Length>0) anImage=imgManager.GetObject( aName) as Image;
			return anImage;
		}//GetImage
		
		
		////
		// ClearExternalImageCache
		//
		public void ClearExternalImageCache() {
			foreach (Image anImage in m_externalImagesCache.Values) {
				if (anImage!=null) anImage.Dispose();
			}
			m_externalImagesCache.Clear();
		}//ClearExternalImageCache
		
		
		////
		// GetCachedImage
		//
		public Image GetCachedImage( string aName) {
			return GetCachedImage( aName, true);
		}//GetCachedImage
		
		
		public Image GetCachedImage( string aName, bool anAllowNullImageRefsFlag) {
			if (IsInternalRef( aName)) return GetInternalCachedImage( aName);
			else return GetExternalCachedImage( aName, anAllowNullImageRefsFlag);
		}//GetCachedImage
		
		
		////
		// IsInternalRef
		//
		internal bool IsInternalRef( string aRefName) {
			bool isInternal;
			// A name that HasExtension rejects with an ArgumentException counts as internal.
			try {
				isInternal=!CXIOUtils.HasExtension( aRefName);
			}
			catch (ArgumentException ex) {
				CXWAUtil.L_Ignore( ex);
				isInternal=true;
			}
			return isInternal;
		}//IsInternalRef
		
		
		////
		// GetInternalCachedImage
		//
		private Image GetInternalCachedImage( string aName) {
			Image anImage=null;
			if (aName!=null && aName.Length>0 && m_mainResMan!=null) {
				// Missing resources are not cached, so a later call looks them up again.
				if (!m_internalImagesCache.TryGetValue( aName, out anImage)) {
					anImage=m_mainResMan.GetObject( aName) as Image;
					if (anImage!=null) {
						m_internalImagesCache.Add( aName, anImage);
					}
				}
			}
			return anImage;
		}//GetInternalCachedImage
		
		
		////
		// GetExternalCachedImage
		//
		private Image GetExternalCachedImage( string aName, bool anAllowNullImageRefsFlag) {
			Image anImage=null;
			if (aName!=null && aName.Length>0) {
				if (m_externalImagesCache.TryGetValue( aName, out anImage)) {
					// A stored null means an earlier load failed; when null is not allowed, the
					// file is retried and a successful load replaces the entry.
					if (anImage==null && !anAllowNullImageRefsFlag) {
						anImage=GetExternalImage( aName);
						if (anImage!=null) {
							m_externalImagesCache[aName]=anImage;
						}
					}
				}
				else {
					anImage=GetExternalImage( aName);
					// With the flag set, a failed load is remembered as null; for example, a
					// missing "x.png" is probed once and then answered from the cache.
					if (anAllowNullImageRefsFlag || anImage!=null) {
						m_externalImagesCache.Add( aName, anImage);
					}
				}
			}
			return anImage;
		}//GetExternalCachedImage
		
		
		////
		// GetExternalImage
		//
		private Image GetExternalImage( string aName) {
			Image anImage=null;
			if (System.IO.File.Exists( aName)) {
				Image fileImage=null;
				try {
					try {
						fileImage=new Bitmap( aName);
						// The pixels are copied into a new Bitmap so the file-backed one can be
						// disposed in finally, which releases the file; larger images and load
						// errors give null.
						if (fileImage.Height<=16 && fileImage.Width<=16) anImage=new Bitmap( fileImage);
						else anImage=null;
					}
					catch (Exception ex) {
						CXWAUtil.L_Ignore( ex);
						anImage=null;
					}
				}
				finally {
					if (fileImage!=null) fileImage.Dispose();
				}
			}
			else {
				anImage=null;
			}
			return anImage;
		}//GetExternalImage
		
		
		////
		// GetObject
		//
		public object GetObject( string aName) {
			return strManager.GetObject( aName);
		}//GetObject
	
	}//CXResManager
}
