/*
 * Static helpers for colours. They brighten or darken by a percentage, blend two colours, convert
 * between Color and "#RRGGBB" or known names, convert RGB to and from HSB, store lists of 24-bit
 * RGB integers as semicolon-separated text, compute a weighted brightness, and build a fixed
 * palette. Results of the brightness changes take an explicit alpha value.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Collections.Generic;

namespace Valrozo.CYREZA.Utils
{
	//-------------------------------------------------------------------------

	public sealed class CXColorUtil 
	{
		public const int CYREZA_SAMPLE_WIDTH = 20;
		public const int CYREZA_SAMPLE_BORDER_WIDTH = 1;
		public const int CYREZA_SAMPLETEXT_GAP = 4;
		public const int CYREZA_SAMPLE_MARGIN = 2;

		private CXColorUtil() 
		{
		}

		public static Color ChangeBrightness(Color aCol, int aPerc, int aTransp)
		{
			// The sign picks the direction and the magnitude is the percentage. Above 100,
			// components leave 0 to 255 and Color.FromArgb throws.
			if (aPerc == 0)
				return aCol;
			else if (aPerc > 0)
				return Brighter(aCol, aPerc, aTransp);
			else
				return Darker(aCol, aPerc, aTransp);
		}
		public static Color Brighter(Color aCol, int aPerc, int aTransp)
		{
			return InnerBrighter(aCol, Math.Abs(aPerc), aTransp);
		}

		public static Color Darker(Color aCol, int aPerc, int aTransp)
		{
			return InnerDarker(aCol, Math.Abs(aPerc), aTransp);
		}

		private static Color InnerBrighter(Color col, int percent, int transp)
		{
			// Each channel moves toward 255 by the given percentage of its remaining distance. For
			// example, R = 100 at 50% gives 155 * 50 / 100 = 77 with integer truncation, so R
			// becomes 177.
			int r = 255 - col.R;
			int g = 255 - col.G;
			int b = 255 - col.B;

			r = r * percent / 100;
			g = g * percent / 100;
			b = b * percent / 100;

			return Color.FromArgb(transp, col.R + r,
				col.G + g, col.B + b);
		}

		private static Color InnerDarker(Color col, int percent, int transp)
		{
			// Each channel drops by the given percentage of its own value. For example, R = 200 at
			// 25% becomes 150.
			int r = col.R * percent / 100;
			int g = col.G * percent / 100;
			int b = col.B * percent / 100;

			return Color.FromArgb(transp, col.R - r,
				col.G - g, col.B - b);
		}

		private static int GetPercentageOfTotal(Color aColor)
		{
			int brightness = GetBrightness(aColor);
			// Rescales the 0 to 255 weighted brightness to a percentage. For example, 128 gives
			// 50.
			return (int) Math.Round((brightness / 255.0) * 100);
		}

		public static Color MixColorByPerc(Color aFirstCol, Color aSecCol, int aPerc)
		{
			int perc = aPerc;
			if (perc < 0)
				perc = 0;
			else if (perc > 100)
				perc = 100;

			// The division is done in integers before the cast, so the result is truncated. For
			// example, 50 gives 12750 / 100 = 127.
			int alpha = (int) Math.Round((decimal)(perc * 255 / 100));

			return MixColor(aFirstCol, aSecCol, alpha);
		}

		public static Color MixColor(Color aFirstCol, Color aSecCol, int alpha) 
		{
			// Input alphas are discarded. The alpha argument weights the first colour, where 255
			// gives the first colour and 0 the second. For example, 200 and 100 with alpha 127
			// give 99.6 + 50.2, which the byte cast truncates to 149.
			Color firstC = Color.FromArgb(255, aFirstCol); // remove alpha channel
			Color seccual = Color.FromArgb(255, aSecCol); // remove alpha channel

			// foreground
			float ri = firstC.R;
			float gi = firstC.G;
			float bi = firstC.B;
			
			// background
			float rix = seccual.R;
			float gix = seccual.G;
			float bix = seccual.B; 

			float r = ri * alpha / 255f + rix * ((255 - alpha) / 255f);
			float g = gi * alpha / 255f + gix * ((255 - alpha) / 255f);
			float b = bi * alpha / 255f + bix * ((255 - alpha) / 255f);

			byte red = (byte) r;
			byte green = (byte) g;
			byte blue = (byte) b;

			return Color.FromArgb(255, red, green, blue);
		}

		public static Color GetCxColor(string aValueString)
		{
			Color c = Color.Empty;
			if (aValueString != null && aValueString.Length > 0)
			{
				if ('#' == aValueString[0])
				{
					try
					{
						string tmp = aValueString;
						// Shorter strings are padded with zeros on the right, so "#F" becomes
						// "#F00000". Longer strings and invalid hex end in the catch block and
						// leave Color.Empty.
						if (7 != tmp.Length)
						{
							if (tmp.Length < 7)
							{
								tmp = tmp + "000000";
								tmp = tmp.Substring(0, 7);
							}
							else
							{
								throw new CXStnException("");
							}
						}

						string s = tmp.Substring(1);
						int col = Convert.ToInt32(s, 16);
						c = Color.FromArgb(col);
						// A six-digit hex value has a zero alpha byte, so the colour is rebuilt as
						// opaque. For example, "#FF8000" becomes (255, 128, 0).
						if (c.A < 255)
							c = Color.FromArgb(c.R, c.G, c.B);
					}
					catch (System.Exception e)
					{
						CXWAUtil.L_Ignore(e);
					}
				}
				else
				{
					c = Color.FromName(aValueString);
					// Color.FromName returns all-zero components for unknown names, and this maps
					// them to Empty.
					if(c.A == 0 && c.R == 0 && c.G == 0 && c.B == 0)
						c = Color.Empty;
				}
			}
			return c;
		}

		public static string GetColorString(Color aColor)
		{
			return GetColorString(aColor, false);
		}

		public static string GetColorString(Color aColor, bool ensureNotNull)
		{
			// Empty gives null, or "" when ensureNotNull is set. Known colours give their name.
			// All others give "#RRGGBB" without alpha, which GetCxColor reads back.
			string rVal = null;
			if (!aColor.IsEmpty)
			{
				if (aColor.IsKnownColor)
					rVal = aColor.Name;
				else
					rVal = GetColorValueString(aColor, ensureNotNull);
			}
			if (ensureNotNull && rVal == null)
				rVal = "";

			return rVal;
		}

		public static string GetColorValueString(Color aColor)
		{
			return GetColorValueString(aColor, false);
		}

		public static string GetColorValueString(Color aColor, bool ensureNotNull)
		{
			string rVal = null;
			if (!aColor.IsEmpty)
			{
				StringBuilder tmpStr = new StringBuilder(7);

				tmpStr.Append('#');
				tmpStr.Append(GetTwoCharByteString(aColor.R));
				tmpStr.Append(GetTwoCharByteString(aColor.G));
				tmpStr.Append(GetTwoCharByteString(aColor.B));
				rVal = tmpStr.ToString();
			}
			if (ensureNotNull && rVal == null)
				rVal = "";

			return rVal;
		}

		private static string GetTwoCharByteString(byte aByte)
		{
			// "X" yields uppercase hex, padded here to two digits, so 10 becomes "0A".
			string s = aByte.ToString("X");
			if (s.Length == 1)
				s = "0" + s;

			return s;
		}

		public static float[] RGBtoHSB(int r, int g, int b)
		{
			// Inputs are 0 to 255, and the outputs are hue in [0,1) plus saturation and brightness
			// in 0 to 1. For example, (0,255,0) gives hue (2 + 1 - 1) / 6 = 0.333, saturation 1
			// and brightness 1.
			float hue, saturation, brightness;
			int cmax = (r > g) ? r : g;
			if (b > cmax) cmax = b;
			int cmin = (r < g) ? r : g;
			if (b < cmin) cmin = b;
			
			brightness = ((float) cmax) / 255.0f;
			if (cmax != 0)
				saturation = ((float)(cmax - cmin)) / ((float) cmax);
			else
				saturation = 0;
			if (saturation == 0)
				hue = 0;
			else
			{
				float redc = ((float) (cmax - r)) / ((float) (cmax - cmin));
				float greenc = ((float) (cmax - g)) / ((float) (cmax - cmin));
				float bluec = ((float) (cmax - b)) / ((float) (cmax - cmin));
				if (r == cmax)
					hue = bluec - greenc;
				else if (g == cmax)
					hue = 2.0f + redc - bluec;
				else
					hue = 4.0f + greenc - redc;
				hue = hue / 6.0f;
				// When red is largest and blue exceeds green, the hue comes out negative and wraps
				// by adding 1.
				if (hue < 0)
					hue = hue + 1.0f;
			}
			
			float[] retVal = new float[3];    //hsb
			retVal[0] = hue;
			retVal[1] = saturation;
			retVal[2] = brightness;
			
			return retVal;
		}

		public static int[] HSBtoRGB(float aHue, float aSaturation, float aBrightness)
		{
			int r = 0, g = 0, b = 0;
			if (aSaturation == 0)
			{
				r = g = b = (int) (aBrightness * 255.0f + 0.5f);
			}
			else if(aBrightness == 0)
			{
				r = 0;
				g = 0;
				b = 0;
			}
			else 
			{
				// The hue's fraction times 6 picks one of six sectors, and f is the position
				// within it. For example, hue 0.5 with saturation 1 and brightness 1 gives sector
				// 3, f = 0, p = 0 and q = 1, which is (0,255,255). Adding 0.5 before the casts
				// rounds each component.
				float h = (aHue - (float) Math.Floor(aHue)) * 6.0f;
				float f = h - (float) Math.Floor(h);
				float p = aBrightness * (1.0f - aSaturation);
				float q = aBrightness * (1.0f - aSaturation * f);
				float t = aBrightness * (1.0f - (aSaturation * (1.0f - f)));

				switch ((int) h)
				{
					case 0:
						r = (int) ( aBrightness * 255.0f + 0.5f);
						g = (int) ( t * 255.0f + 0.5f);
						b = (int) ( p * 255.0f + 0.5f);
						break;
					case 1:
						r = (int) ( q * 255.0f + 0.5f);
						g = (int) ( aBrightness * 255.0f + 0.5f);
						b = (int) ( p * 255.0f + 0.5f);
						break;
					case 2:
						r = (int) ( p * 255.0f + 0.5f);
						g = (int) ( aBrightness * 255.0f + 0.5f);
						b = (int) ( t * 255.0f + 0.5f);
						break;
					case 3:
						r = (int) ( p * 255.0f + 0.5f);
						g = (int) ( q * 255.0f + 0.5f);
						b = (int) ( aBrightness * 255.0f + 0.5f);
						break;
					case 4:
						r = (int) ( t * 255.0f + 0.5f);
						g = (int) ( p * 255.0f + 0.5f);
						b = (int) ( aBrightness * 255.0f + 0.5f);
						break;
					case 5:
						r = (int) ( aBrightness * 255.0f + 0.5f);
						g = (int) ( p * 255.0f + 0.5f);
						b = (int) ( q * 255.0f + 0.5f);
						break;
				}
			}
			int[] retVal = new int[3];		//rgb
			retVal[0] = r;
			retVal[1] = g;
			retVal[2] = b;
		
			return retVal;
		}

		public static int[] StoreColorsToInt(string[] aColList)
		{
			// The output has one entry per input. Entries that cannot be parsed, or that fall
			// outside 0 to 16777215 (the largest 24-bit value), become 16777215. A failure is
			// caught per entry, so the remaining entries are still read.
			int[] rVal = new int[aColList.Length];
			if (aColList.Length > 0)
			{
				for (int i = 0; i < aColList.Length; i++)
				{
					try
					{
						int col = int.Parse(aColList[i], System.Globalization.CultureInfo.InvariantCulture);
						if (col >= 0 && col <= 16777215)
							rVal[i] = col;
						else
							rVal[i] = 16777215;
					}
					catch (System.Exception e)
					{
						CXWAUtil.L_Ignore(e);
						rVal[i] = 16777215;
					}
				}
			}
			return rVal;
		}

		public static string StoreColorsToString(int[] aColList)
		{
			// Null or empty input gives "". Otherwise the values are joined without range checks,
			// for example {255, 65280} gives "255;65280". StoreColorsToInt takes the already split
			// parts.
			string rVal = "";
			if (aColList != null && aColList.Length > 0)
			{
				StringBuilder tmpStrBuilder = new StringBuilder();
				bool isFirst = true;
				foreach (int col in aColList)
				{
					if (!isFirst)
						tmpStrBuilder.Append(';');
					else
						isFirst = false;

					tmpStrBuilder.Append(
						col.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				rVal = tmpStrBuilder.ToString();
			}
			return rVal;
		}

		public static int GetBrightness(Color aColor)
		{
			// Channels are weighted 299, 587 and 114 per thousand, which yields 0 to 255. For
			// example, pure red gives 76 and white gives 255.
			return (( aColor.R * 299) + (aColor.G * 587) + (aColor.B * 114)) / 1000;
		}

		public static List<Color> GetCyrezaColorList()
		{
			// Builds 48 opaque colours in six groups of eight. Each group starts with a grey step
			// (0, 64, 128, 192, 224, 255), then runs one hue from 64 up to full strength and
			// lightens it toward white. A new list is built on each call.
			List<Color> colList = new List<Color>();

			colList.Add(Color.FromArgb(0, 0, 0));
			colList.Add(Color.FromArgb(64, 0, 0));
			colList.Add(Color.FromArgb(128, 0, 0));
			colList.Add(Color.FromArgb(192, 0, 0));
			colList.Add(Color.FromArgb(255, 0, 0));
			colList.Add(Color.FromArgb(255, 64, 64));
			colList.Add(Color.FromArgb(255, 128, 128));
			colList.Add(Color.FromArgb(255, 192, 192));

			colList.Add(Color.FromArgb(64, 64, 64));
			colList.Add(Color.FromArgb(64, 64, 0));
			colList.Add(Color.FromArgb(128, 128, 0));
			colList.Add(Color.FromArgb(192, 192, 0));
			colList.Add(Color.FromArgb(255, 255, 0));
			colList.Add(Color.FromArgb(255, 255, 64));
			colList.Add(Color.FromArgb(255, 255, 128));
			colList.Add(Color.FromArgb(255, 255, 192));

			colList.Add(Color.FromArgb(128, 128, 128));
			colList.Add(Color.FromArgb(0, 64, 0));
			colList.Add(Color.FromArgb(0, 128, 0));
			colList.Add(Color.FromArgb(0, 192, 0));
			colList.Add(Color.FromArgb(0, 255, 0));
			colList.Add(Color.FromArgb(64, 255, 64));
			colList.Add(Color.FromArgb(128, 255, 128));
			colList.Add(Color.FromArgb(192, 255, 192));

			colList.Add(Color.FromArgb(192, 192, 192));
			colList.Add(Color.FromArgb(0, 64, 64));
			colList.Add(Color.FromArgb(0, 128, 128));
			colList.Add(Color.FromArgb(0, 192, 192));
			colList.Add(Color.FromArgb(0, 255, 255));
			colList.Add(Color.FromArgb(64, 255, 255));
			colList.Add(Color.FromArgb(128, 255, 255));
			colList.Add(Color.FromArgb(192, 255, 255));

			colList.Add(Color.FromArgb(224, 224, 224));
			colList.Add(Color.FromArgb(0, 0, 64));
			colList.Add(Color.FromArgb(0, 0, 128));
			colList.Add(Color.FromArgb(0, 0, 192));
			colList.Add(Color.FromArgb(0, 0, 255));
			colList.Add(Color.FromArgb(64, 64, 255));
			colList.Add(Color.FromArgb(128, 128, 255));
			colList.Add(Color.FromArgb(192, 192, 255));

			colList.Add(Color.FromArgb(255, 255, 255));
			colList.Add(Color.FromArgb(64, 0, 64));
			colList.Add(Color.FromArgb(128, 0, 128));
			colList.Add(Color.FromArgb(192, 0, 192));
			colList.Add(Color.FromArgb(255, 0, 255));
			colList.Add(Color.FromArgb(255, 64, 255));
			colList.Add(Color.FromArgb(255, 128, 255));
			colList.Add(Color.FromArgb(255, 192, 255));

			return colList;
		}
	}
}
