/*
 * Holds the start page's display settings for one theme: a flag for hiding command images, a
 * control-box dimming percentage and eight colors. Each color is a CXUIColor whose CoreValue is
 * the own, serialised setting and whose ValueCyreza is a value derived from the theme's instance
 * colors and cached on first access. The owning CXUITheme is passed in at construction and is
 * notified through OnStartPageStyleChanged when the public setters change the flag or the
 * percentage. LoadFrom and SaveTo move own values to and from a CXThemeStorageItem as string
 * properties, and SaveTo writes only values that differ from the standards. ResetToStandards
 * clears the own values, while ResetColorDeps clears only the cached derived colors so that the
 * getters compute them again.
 */
using System.Collections.Generic;
using System.Drawing;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme
{
	// ================================================================================================
	//		Class:	CXStartPageStyle
	/// <summary>
	///	Defines all visual parameters for the <em>StartPage</em> object.
	///	<para>This class manages colors, dimmings and other visually relatewd parameters.</para>
	/// </summary>
	// ================================================================================================
	public class CXStartPageStyle
	{
		//----    members
		const	string	STN_ITEMNAME_CTL_STY = "ctl_sty";
		const	string	STN_ITEMNAME_CTL_STY_HL = "ctl_sty_hl";
		const	int		STN_MIX_FORE_BACK		= 170;
		
		/// <summary>
		/// Owning theme: it supplies the instance colors for derived values and receives change
		/// notifications. L_Dipose sets it to null.
		/// </summary>
		CXUITheme		m_theme;
		
		/// <summary>
		/// Current flag. SaveTo compares it with m_hideTableCmdImagesStn to decide whether it is
		/// written.
		/// </summary>
		bool			m_hideTableCmdImages;
		bool			m_hideTableCmdImagesStn;
		
		/// <summary>
		/// Own dimming percentage. The setter keeps it between -1 and 100, and any negative value
		/// means no own value, in which case ControlBoxDimmPerc falls back to
		/// m_controlBoxDimmPercStn.
		/// </summary>
		int				m_controlBoxDimmPerc;
		int				m_controlBoxDimmPercStn;
		
		/// <summary>
		/// For each color, CoreValue is the own, serialised value (Color.Empty when unset) and
		/// ValueCyreza is the derived value, filled lazily by the matching property getter.
		/// </summary>
		CXUIColor		m_backColor;
		CXUIColor		m_foreColor;
		CXUIColor		m_effectColor;
		CXUIColor		m_favoritesHdrColor;
		CXUIColor		m_projectsHdrColor;
		CXUIColor		m_servicesHdrColor;
		CXUIColor		m_servicesNewsHdrColor;
		CXUIColor		m_servicesNewsReadHdrColor;
		/// <summary>
		/// Derived line color that is never serialised. Color.Empty means it still has to be
		/// computed from ServicesHeaderForeColor.
		/// </summary>
		Color			m_colServiceHdrLine;
		
		bool			m_isDisposed;

		
		//==========----    constructors/destructors    ==============================================
		//--------------------------------------------------------------------------------------------
		/// <summary>
		///	Initialises this object.
		/// </summary>
		//--------------------------------------------------------------------------------------------
		public CXStartPageStyle(CXUITheme aTheme)
		{
			m_theme = aTheme;
			L_Init();
		}//constructor
		//--------------------------------------------------------------------------------------------
		
		/// <summary>
		///	Disposes of this object.
		/// </summary>
		internal void L_Dipose()
		{
			// The flag turns a second call into a no-op, so the color objects are not disposed
			// twice.
			if(!m_isDisposed)
			{
				m_theme = null;

				m_backColor.L_Dispose();
				m_backColor = null;
				m_foreColor.L_Dispose();
				m_foreColor = null;
				m_effectColor.L_Dispose();
				m_effectColor = null;
				m_favoritesHdrColor.L_Dispose();
				m_favoritesHdrColor = null;
				m_projectsHdrColor.L_Dispose();
				m_projectsHdrColor = null;
				m_servicesHdrColor.L_Dispose();
				m_servicesHdrColor = null;
				m_servicesNewsHdrColor.L_Dispose();
				m_servicesNewsHdrColor = null;
				m_servicesNewsReadHdrColor.L_Dispose();
				m_servicesNewsReadHdrColor = null;

				m_isDisposed = true;
			}//if
		}

		/// <summary>
		///	Initialises this object to standards.
		/// </summary>
		void L_Init()
		{
			m_isDisposed = false;

			m_hideTableCmdImagesStn = false;	// reset to non-Default value
			m_controlBoxDimmPercStn = 0;		// reset to non-Default value

			// The color objects must exist before ResetToStandards runs, because it writes into
			// each of them.
			m_backColor					= new CXUIColor(m_theme);
			m_foreColor					= new CXUIColor(m_theme);
			m_effectColor				= new CXUIColor(m_theme);
			m_favoritesHdrColor			= new CXUIColor(m_theme);
			m_projectsHdrColor			= new CXUIColor(m_theme);
			m_servicesHdrColor			= new CXUIColor(m_theme);
			m_servicesNewsHdrColor		= new CXUIColor(m_theme);
			m_servicesNewsReadHdrColor	= new CXUIColor(m_theme);

			ResetToStandards();
		}//method
		//--------------------------------------------------------------------------------------------
		
		//--------------------------------------------------------------------------------------------
		/// <summary>
		///	Reset to all standard values.
		/// </summary>
		//--------------------------------------------------------------------------------------------
		internal void ResetToStandards()
		{
			//----	set it to Default (no own value)
			m_hideTableCmdImages = m_hideTableCmdImagesStn;
			// -1 marks no own value, so SaveTo skips the property and the getter returns the
			// standard percentage.
			m_controlBoxDimmPerc = -1;

			// empty all internal colors
			m_backColor.CoreValue					= Color.Empty;
			m_foreColor.CoreValue					= Color.Empty;
			m_effectColor.CoreValue					= Color.Empty;
			m_favoritesHdrColor.CoreValue			= Color.Empty;
			m_projectsHdrColor.CoreValue			= Color.Empty;
			m_servicesHdrColor.CoreValue			= Color.Empty;
			m_servicesNewsHdrColor.CoreValue		= Color.Empty;
			m_servicesNewsReadHdrColor.CoreValue	= Color.Empty;

			// Clearing the own colors also invalidates the derived ones, so each getter recomputes
			// its color on next access.
			ResetColorDeps();
		}//method
		//--------------------------------------------------------------------------------------------
		

		/// <summary>
		///	Resets all color dependent items.
		/// </summary>
		internal void ResetColorDeps()
		{
			// empty the dependent colors
			m_backColor.ValueCyreza					= Color.Empty;
			m_foreColor.ValueCyreza					= Color.Empty;
			m_effectColor.ValueCyreza					= Color.Empty;
			m_favoritesHdrColor.ValueCyreza			= Color.Empty;
			m_projectsHdrColor.ValueCyreza				= Color.Empty;
			m_servicesHdrColor.ValueCyreza				= Color.Empty;
			m_servicesNewsHdrColor.ValueCyreza			= Color.Empty;
			m_servicesNewsReadHdrColor.ValueCyreza		= Color.Empty;

			// emptay all non-serialised colors
			m_colServiceHdrLine						= Color.Empty;
		}//method
		//--------------------------------------------------------------------------------------------


		internal void LoadFrom(CXThemeStorageItem aStrgItem)
		{
			// A null item leaves every setting unchanged.
			if(aStrgItem == null)
				return;

			// Only properties present in the item overwrite fields. Unknown keys fall through the
			// switch and are ignored.
			foreach(KeyValuePair<string, string> prop in aStrgItem.Properties)
			{
				switch(prop.Key)
				{
					case "hide_cmdims":
						m_hideTableCmdImages = CXThemeStorageItem.ConvertToBool(prop.Value);
						break;
					case "ctlbx_dimm":
						// The value is stored directly, bypassing the setter's -1..100 range check
						// and its change notification.
						m_controlBoxDimmPerc = CXThemeStorageItem.ConvertToInt(prop.Value);
						break;

					case "backcolor":
						// Only CoreValue is set here. The derived ValueCyreza keeps its value
						// until ResetColorDeps or ResetToStandards clears it.
						m_backColor.CoreValue					= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "forecolor":
						m_foreColor.CoreValue					= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "effectcolor":
						m_effectColor.CoreValue					= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "favshdrcolor":
						m_favoritesHdrColor.CoreValue			= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "projshdrcolor":
						m_projectsHdrColor.CoreValue			= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "servshdrcolor":
						m_servicesHdrColor.CoreValue			= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "servsnewshdrcolor":
						m_servicesNewsHdrColor.CoreValue		= CXColorUtil.GetCxColor(prop.Value);
						break;
					case "servsnewsrhdrcolor":
						m_servicesNewsReadHdrColor.CoreValue	= CXColorUtil.GetCxColor(prop.Value);
						break;
				}//switch
			}//for
		}//method

		internal void SaveTo(CXThemeStorageItem aStrgItem)
		{
			string	valStr;

			// The flag is written only when it differs from the standard. For example, standard
			// false with current true writes hide_cmdims, while equal values write nothing.
			if(m_hideTableCmdImages != m_hideTableCmdImagesStn)
			{
				aStrgItem.AddProperty(	"hide_cmdims",
										CXThemeStorageItem.ConvertBool(m_hideTableCmdImages));
			}
			// -1 (no own value) is omitted: an own value of 40 is written as ctlbx_dimm, but -1
			// produces no property.
			if(m_controlBoxDimmPerc >= 0)
			{
				valStr = CXThemeStorageItem.ConvertInt(m_controlBoxDimmPerc);
				aStrgItem.AddProperty("ctlbx_dimm", valStr);
			}
			
			SaveColor(m_backColor,					"backcolor",		aStrgItem);
			SaveColor(m_foreColor,					"forecolor",		aStrgItem);
			SaveColor(m_effectColor,				"effectcolor",		aStrgItem);
			SaveColor(m_favoritesHdrColor,			"favshdrcolor",		aStrgItem);
			SaveColor(m_projectsHdrColor,			"projshdrcolor",	aStrgItem);
			SaveColor(m_servicesHdrColor,			"servshdrcolor",	aStrgItem);
			SaveColor(m_servicesNewsHdrColor,		"servsnewshdrcolor",aStrgItem);
			SaveColor(m_servicesNewsReadHdrColor,	"servsnewsrhdrcolor",aStrgItem);
		}//method

		void SaveColor(CXUIColor aColor, string aPropName, CXThemeStorageItem aStrgItem)
		{
			string	valStr;

			// Unset colors (Color.Empty) are skipped, so only own values reach the storage item.
			if(!aColor.CoreValue.IsEmpty)
			{
				valStr = CXColorUtil.GetColorValueString(aColor.CoreValue, true);
				aStrgItem.AddProperty(aPropName, valStr);
			}
		}//method



		/// <summary>
		/// Standard flag, used by ResetToStandards and as the comparison base in SaveTo. Setting it
		/// changes neither the current flag nor notifies the theme.
		/// </summary>
		internal bool HideCmdImagesStn
		{
			get
			{
				return m_hideTableCmdImagesStn;
			}
			set
			{
				m_hideTableCmdImagesStn = value;
			}
		}//prop
		public bool HideCmdImages
		{
			get
			{
				return m_hideTableCmdImages;
			}
			set
			{
				// The theme is notified only on an actual change, so assigning the same value
				// causes no update.
				if(m_hideTableCmdImages != value)
				{
					m_hideTableCmdImages = value;
					m_theme.OnStartPageStyleChanged();
				}
			}
		}//prop

		internal int ControlBoxDimmPercStn
		{
			get
			{
				return m_controlBoxDimmPercStn;
			}
			set
			{
				m_controlBoxDimmPercStn = value;
			}
		}//prop
		public int ControlBoxDimmPerc
		{
			get
			{
				// A negative value means no own value. With own -1 and standard 30 the result is
				// 30; with own 50 it is 50.
				if(m_controlBoxDimmPerc < 0)
					return ControlBoxDimmPercStn;
				return	m_controlBoxDimmPerc;
			}
			set
			{
				// Values outside -1..100, such as 150, are ignored silently. Setting -1 returns to
				// the standard percentage.
				if(m_controlBoxDimmPerc != value && value >= -1 && value <= 100)
				{
					m_controlBoxDimmPerc = value;
					m_theme.OnStartPageStyleChanged();
				}
			}
		}//prop
		/// <summary>
		/// Raw own value including -1, unlike ControlBoxDimmPerc, which substitutes the standard.
		/// </summary>
		internal int CoreControlBoxDimmPerc
		{
			get
			{
				return m_controlBoxDimmPerc;
			}
		}//prop
		

		/// <summary>
		/// Returns the color object itself, after filling its derived value from the theme's Window
		/// color if that value is empty. The following color getters use the same pattern, each
		/// with its own theme color.
		/// </summary>
		public CXUIColor	BackColor
		{
			get
			{
				if(m_backColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_backColor.ValueCyreza = m_theme.InstColors.Window.Value;;
				}
				return m_backColor;
			}
		}//prop
		public CXUIColor	ForeColor
		{
			get
			{
				if(m_foreColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_foreColor.ValueCyreza = m_theme.InstColors.WindowText.Value;
				}
				return m_foreColor;
			}
		}//prop
		public CXUIColor	EffectColor
		{
			get
			{
				if(m_effectColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_effectColor.ValueCyreza = m_theme.InstColors.Control.Value;
				}
				return m_effectColor;
			}
		}//prop
		public CXUIColor	FavoritesHeaderForeColor
		{
			get
			{
				if(m_favoritesHdrColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_favoritesHdrColor.ValueCyreza = m_theme.InstColors.ControlDarkDark.Value;
				}
				return m_favoritesHdrColor;
			}
		}//prop
		public CXUIColor	ProjectsHeaderForeColor
		{
			get
			{
				if(m_projectsHdrColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_projectsHdrColor.ValueCyreza = m_theme.InstColors.ControlDarkDark.Value;
				}
				return m_projectsHdrColor;
			}
		}//prop
		public CXUIColor	ServicesHeaderForeColor
		{
			get
			{
				if(m_servicesHdrColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_servicesHdrColor.ValueCyreza = m_theme.InstColors.ControlDarkDark.Value;
				}
				return m_servicesHdrColor;
			}
		}//prop
		public CXUIColor	ServicesNewsHdrForeColor
		{
			get
			{
				if(m_servicesNewsHdrColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					m_servicesNewsHdrColor.ValueCyreza = m_theme.InstColors.ControlDarkDark.Value;
				}
				return m_servicesNewsHdrColor;
			}
		}//prop
		public CXUIColor	ServicesNewsReadHdrForeColor
		{
			get
			{
				if(m_servicesNewsReadHdrColor.ValueCyreza.IsEmpty)
				{	// not calculated yet
					// Derived from the news header color rather than a theme color, so it goes
					// through that getter, which may compute its value first.
					m_servicesNewsReadHdrColor.ValueCyreza = ServicesNewsHdrForeColor.Value;
				}
				return m_servicesNewsReadHdrColor;
			}
		}//prop

		public Color	ServiceHeaderLineColor
		{
			get
			{
				if(m_colServiceHdrLine.IsEmpty)
				{	// not calculated yet
					// Uses the same RGB as the services header color with alpha 128, about half
					// opaque. It stays cached until ResetColorDeps or CopyFrom clears it.
					m_colServiceHdrLine = Color.FromArgb(128,
							ServicesHeaderForeColor.Value);
				}
				return m_colServiceHdrLine;
			}
		}//prop

		/// <summary>
		/// Copies both own and standard values and each color object from the source. The line
		/// color is cleared so it is derived again from the copied colors, and no change
		/// notification is sent to the theme.
		/// </summary>
		public void CopyFrom(CXStartPageStyle aSourceStartPageStyle)
		{
			m_hideTableCmdImages	= aSourceStartPageStyle.m_hideTableCmdImages;
			m_hideTableCmdImagesStn	= aSourceStartPageStyle.m_hideTableCmdImagesStn;
			
			m_controlBoxDimmPerc	= aSourceStartPageStyle.m_controlBoxDimmPerc;
			m_controlBoxDimmPercStn	= aSourceStartPageStyle.m_controlBoxDimmPercStn;
		
			m_backColor.CopyFrom(				aSourceStartPageStyle.m_backColor);
			m_foreColor.CopyFrom(				aSourceStartPageStyle.m_foreColor);
			m_effectColor.CopyFrom(				aSourceStartPageStyle.m_effectColor);
			m_favoritesHdrColor.CopyFrom(		aSourceStartPageStyle.m_favoritesHdrColor);
			m_projectsHdrColor.CopyFrom(		aSourceStartPageStyle.m_projectsHdrColor);
			m_servicesHdrColor.CopyFrom(		aSourceStartPageStyle.m_servicesHdrColor);
			m_servicesNewsHdrColor.CopyFrom(	aSourceStartPageStyle.m_servicesNewsHdrColor);
			m_servicesNewsReadHdrColor.CopyFrom(aSourceStartPageStyle.m_servicesNewsReadHdrColor);
			
			m_colServiceHdrLine = Color.Empty;
		}//method
	}
}
