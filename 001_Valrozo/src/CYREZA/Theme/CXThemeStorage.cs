/*
 * Reads a theme file into a CXThemeStorageItem tree and hands it to CXUITheme.LoadFrom, and writes
 * the tree from CXUITheme.GetStorageItem back out as indented XML. The static LoadTheme and
 * SaveTheme entry points each create a private instance and call the matching internal method.
 * When no path is passed, loading looks first for _current.cth in the user's Themes directory and
 * then for the standard theme in the application's Themes directory, while saving always targets
 * the user's current-theme file. The parser maps each XML element to an item and each attribute to
 * a property, using a stack to track the current parent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.IO;

namespace Valrozo.CYREZA.Theme
{
	// ================================================================================================
	//		Class:	CXThemeStorage
	//
	/// <summary>
	///	Loads and saves UI themes from and to XML theme files.
	/// </summary>
	// ================================================================================================
	public class CXThemeStorage
	{
		//----	members
		internal const	string		STN_THEMES_DIR				= "Themes";
		internal const	string		STN_THEME_EXT				= ".cth";
		internal const	string		STN_CURR_THEME_NAME			= "_current";
		internal const	string		STN_DEF_THEME_NAME			= "cx_standard";
		internal const	string		STN_TRANSL_THEME_PREFIX		= "dlgPrefThemeSysTheme";


		//----	methods
		//####################################################################
		//----	constructors
		/// <summary>
		///	Initialises this object.
		/// </summary>
		CXThemeStorage()
		{}//constructor

		//####################################################################
		//----    misc. methods
		public static string	GetUserThemesDir(bool doVerfify)
		{
			// When doVerfify is true, a missing directory is created. When false, only the path is
			// built, so the directory may not exist.
			string	sPrsn = CXIOUtils.GetSysPersonalApplPath();
			string	dir = Path.Combine(sPrsn, STN_THEMES_DIR);
			if(doVerfify)
			{	// make sure the directory exists
				if(!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
			}
			return dir;
		}//method

		/// <summary>
		/// Any failure is caught and returned instead of thrown. A null result means the theme
		/// loaded.
		/// </summary>
		public static Exception	LoadTheme(CXUITheme aTheme, string aThemePath)
		{
			Exception	exc = null;
			try
			{
				CXThemeStorage	strg = new CXThemeStorage();
				strg.InternalLoadTheme(aTheme, aThemePath);
			}
			catch(Exception ex)
			{
				exc = ex;
			}
			return exc;
		}//method

		/// <summary>
		/// Unlike LoadTheme, exceptions raised while writing propagate to the caller.
		/// </summary>
		public static void	SaveTheme(CXUITheme aTheme, string aThemePath)
		{
			CXThemeStorage	strg = new CXThemeStorage();
			strg.InternalSaveTheme(aTheme, aThemePath);
		}//method

		public static string CurrentThemeFileName
		{
			get
			{
				return (STN_CURR_THEME_NAME + STN_THEME_EXT);
			}
		}//method

		void InternalLoadTheme(CXUITheme aTheme, string aThemePath)
		{
			string path = aThemePath;
			if(string.IsNullOrEmpty(path))
			{
				path = GetStnLoadPath();
			}
			// Both the passed path and the fallback search came up empty.
			if(string.IsNullOrEmpty(path))
			{
				throw new Exception("No theme file found");		// @NLS
			}

			XmlReader	reader = null;
			try
			{
				reader = GetXmlReader(path);
				CXThemeStorageItem	item = GetStorageItem(reader);
				aTheme.LoadFrom(item);
				aTheme.InstPath = path;
				aTheme.EnsureThemeBaseName();
			}
			finally
			{
				// Closing the reader also closes the file, because CloseInput is set.
				if(reader != null)
				{
					reader.Close();
				}
			}
		}//method

		string GetStnLoadPath()
		{
			// first try the user's personal directory if it contains any theme file
			string dir = GetUserThemesDir(false);
			string name = CurrentThemeFileName;
			string path = Path.Combine(dir, name);

			// make sure the file exists
			if(!File.Exists(path))
			{
				// now try the application directory
				dir = Path.Combine(Application.StartupPath, CXThemeStorage.STN_THEMES_DIR);
				name = CXThemeStorage.STN_DEF_THEME_NAME + CXThemeStorage.STN_THEME_EXT;
				path = Path.Combine(dir, name);

				// make sure the file exists
				if(!File.Exists(path))
				{
					// else sorry
					path = null;
				}
			}
			return path;
		}//method

		XmlReader	GetXmlReader(string aPath)
		{
			XmlReaderSettings	set = new XmlReaderSettings();
			set.CloseInput = true;

			return XmlReader.Create(aPath, set);
		}//method

		CXThemeStorageItem GetStorageItem(XmlReader aReader)
		{
			// The root element is pushed twice, once as the result and once as the current parent,
			// so after its end tag pops one copy exactly one item remains. Trace for a root a
			// containing an empty b: [a,a], then [a,a,b], b is empty so [a,a], and the end of a
			// leaves [a].
			Stack<CXThemeStorageItem>	stack = new Stack<CXThemeStorageItem>();

			while(aReader.Read())
			{
				HandleNextNode(aReader, stack);
			}//while

			if(stack.Count == 1)
			{
				return stack.Pop();
			}
			// Any other count yields null.
			return null;
		}//method

		void HandleNextNode(	XmlReader aXmlReader,
								Stack<CXThemeStorageItem> anItemStack)
		{
			switch(aXmlReader.NodeType)
			{
				case XmlNodeType.Element:
					CXThemeStorageItem	elem = new CXThemeStorageItem(aXmlReader.LocalName);
					if(anItemStack.Count == 0)
					{
						anItemStack.Push(elem);
					}
					else
					{
						CXThemeStorageItem	parent = anItemStack.Peek();
						parent.SubItems.Add(elem);
					}

					anItemStack.Push(elem);

					// this is the node handling - for attributes we must iterate through them
					int	cnt = aXmlReader.AttributeCount;
					if(cnt > 0)
					{
						for(int i=0; i < aXmlReader.AttributeCount; i++)
						{
							// The recursive call lands in the Attribute case and adds the
							// attribute as a property of the element just pushed.
							aXmlReader.MoveToAttribute(i);
							HandleNextNode(aXmlReader, anItemStack);
						}//for
						// return the reader instruction to the parent node
						aXmlReader.MoveToElement();
					}
					// This check runs after MoveToElement because IsEmptyElement applies to the
					// element node. An empty element gets no EndElement, so it is popped here.
					if(aXmlReader.IsEmptyElement)
					{
						anItemStack.Pop();
					}
					break;
				case XmlNodeType.EndElement:
					anItemStack.Pop();
					break;
				case XmlNodeType.Attribute:
					CXThemeStorageItem	top = anItemStack.Peek();
					top.AddProperty(aXmlReader.LocalName, aXmlReader.Value);
					break;
				// Text content is ignored, as are node types not listed here.
				case XmlNodeType.Text:
					break;
			}//switch
		}//method

		void	InternalSaveTheme(CXUITheme aTheme, string aThemePath)
		{
			string path = aThemePath;
			if(string.IsNullOrEmpty(path))
			{
				path = GetSavePath();
			}

			XmlWriter	writer = null;
			try
			{
				writer = GetXmlWriter(path);
				CXThemeStorageItem	item = aTheme.GetStorageItem();
				item.RemoveEmptyItems();
				item.SaveTo(writer);
			}
			finally
			{
				if(writer != null)
				{
					writer.Close();
				}
			}
		}//method

		string GetSavePath()
		{
			// Saving creates the user's Themes directory if it does not exist.
			string	dir = GetUserThemesDir(true);
			string	path = Path.Combine(dir, CurrentThemeFileName);
			return path;
		}//method

		XmlWriter	GetXmlWriter(string aPath)
		{
			XmlWriterSettings	set = new XmlWriterSettings();
			// CloseOutput lets writer.Close release the file. The output is indented and begins
			// with an XML declaration.
			set.CloseOutput = true;
			set.Indent = true;
			set.OmitXmlDeclaration = false;

			return XmlWriter.Create(aPath, set);
		}//method
	}
}
