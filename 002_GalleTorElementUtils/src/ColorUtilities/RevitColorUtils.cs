/*
 * Turns a hex colour string into a Revit Color by reading characters in pairs as red, green and
 * blue. An eight-character string first loses its leading two characters.
 */
using System;

using Autodesk.Revit.DB;


namespace GalleTor.ElementUtils.ColorUtilities
{
    public class RevitColorUtils
    {

        /// <summary>
        /// Get a RevitColorObject from Hexstring
        /// </summary>
        public static Autodesk.Revit.DB.Color GenerateRevitColor(string hexCode)
        {
            // Null input, input shorter than six characters or a pair that is not hex throws
            // inside the try and ends in the null return below. A leading "#" also fails, because
            // "#1" is not hex.
            try
            {
                if (hexCode == "")
                {
                    return null;
                }

                if (hexCode.Length == 8)
                {
                    // For example "FF1A2B3C" becomes "1A2B3C", which gives r 26, g 43 and b 60.
                    // Any length other than 8 keeps only its first six characters.
                    hexCode = hexCode.Substring(2, 6);
                }
                Byte r = 0xff;
                Byte g = 0xff;
                Byte b = 0xff;

                string hexValue = "";
                hexValue += hexCode[0];
                hexValue += hexCode[1];
                r = Convert.ToByte(hexValue, 16);

                hexValue = "";
                hexValue += hexCode[2];
                hexValue += hexCode[3];
                g = Convert.ToByte(hexValue, 16);

                hexValue = "";
                hexValue += hexCode[4];
                hexValue += hexCode[5];
                b = Convert.ToByte(hexValue, 16);

                Autodesk.Revit.DB.Color revitColor = new Autodesk.Revit.DB.Color(r, g, b);

                return revitColor;

            }
            catch
            {

            }


            return null;
        }

    }
}
