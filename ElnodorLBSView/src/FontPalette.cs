/*
 * Holds the shared brushes and colors for map text labels and road number plates, plus a lookup
 * from label type to a brush set. Each label kind has a background, frame and font brush.
 * Place-name kinds use one brush for both background and frame and the shared white brush for the
 * font. Road-number kinds share one white frame brush. Field initializers run before the static
 * constructor body, so when it fills Current the properties it reads already return their brushes.
 * Every getter returns the same brush object, so changing one brush's Color shows everywhere that
 * brush is used.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Color = Microsoft.Xna.Framework.Color;

namespace Elnodor.LBS.View
{
    public static class FontPalette
    {
        /// <summary>
        /// The only font brush: every *FontBrush property returns this one object.
        /// </summary>
        private static SolidColorBrush m_fontBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Capital labels use this one brush for both background and frame.
        /// </summary>
        private static SolidColorBrush m_capitalBrush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// Each of these brushes is fully opaque (A = 0xFF) and serves as both background and frame
        /// for its place kind.
        /// </summary>
        private static SolidColorBrush m_provinceBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0x00, G = 0x46, B = 0xFF });
        private static SolidColorBrush m_cityBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0x00, G = 0x96, B = 0xFF });
        private static SolidColorBrush m_villageBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0xB4, G = 0x00, B = 0x00 });
        private static SolidColorBrush m_areaBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0x4D, G = 0x98, B = 0xDD });
        private static SolidColorBrush m_hamletBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0xA3, G = 0xA3, B = 0x66 });

        /// <summary>
        /// White like m_fontBrush but a separate object, so changing the frame color of road plates
        /// leaves label text untouched.
        /// </summary>
        private static SolidColorBrush m_codeFrameBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Background of the highway plates, which 高速编号 and 国道编号 both use in Current.
        /// </summary>
        private static SolidColorBrush m_highWayBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0xE7, G = 0x75, B = 0x50 });
        private static SolidColorBrush m_provinceWayBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = 0xFF, R = 0xCE, G = 0xB2, B = 0x29 });
        private static SolidColorBrush m_countyWayBrush = new SolidColorBrush(Colors.Gray);

        /// <summary>
        /// Filled once by the static constructor with six entries. A TextIconType that is not among
        /// them is absent, so reading it with the indexer throws KeyNotFoundException; use
        /// TryGetValue for arbitrary types.
        /// </summary>
        public static readonly Dictionary<TextIconType, FontParameter> Current = new Dictionary<TextIconType, FontParameter>();

        /// <summary>
        /// Setters are internal, so only this assembly can change a set. Entries handed out from
        /// Current are the stored objects, so a change made through one lookup is seen by every
        /// later lookup.
        /// </summary>
        public class FontParameter
        {
            public SolidColorBrush FrameBrush { get; internal set; }
            public SolidColorBrush FontBrush { get; internal set; }
            public SolidColorBrush BackGroundBrush { get; internal set; }
        }

        #region Text
        public static SolidColorBrush CapitalBackgroundBrush
        {
            get
            {
                return m_capitalBrush;
            }
        }
        public static SolidColorBrush CapitalFrameBrush
        {
            get
            {
                return m_capitalBrush;
            }
        }
        public static SolidColorBrush CapitalFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush ProvinceBackgroundBrush
        {
            get
            {
                return m_provinceBrush;
            }
        }
        public static SolidColorBrush ProvinceFrameBrush
        {
            get
            {
                return m_provinceBrush;
            }
        }
        public static SolidColorBrush ProvinceFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush CityBackgroundBrush
        {
            get
            {
                return m_cityBrush;
            }
        }
        public static SolidColorBrush CityFrameBrush
        {
            get
            {
                return m_cityBrush;
            }
        }
        public static SolidColorBrush CityFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush VillageBackgroundBrush
        {
            get
            {
                return m_villageBrush;
            }
        }
        public static SolidColorBrush VillageFrameBrush
        {
            get
            {
                return m_villageBrush;
            }
        }
        public static SolidColorBrush VillageFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush AreaBackgroundBrush
        {
            get
            {
                return m_areaBrush;
            }
        }
        public static SolidColorBrush AreaFrameBrush
        {
            get
            {
                return m_areaBrush;
            }
        }
        public static SolidColorBrush AreaFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush HamletBackgroundBrush
        {
            get
            {
                return m_hamletBrush;
            }
        }
        public static SolidColorBrush HamletFrameBrush
        {
            get
            {
                return m_hamletBrush;
            }
        }
        public static SolidColorBrush HamletFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        #endregion

        #region Code

        public static SolidColorBrush HighWayBackgroundBrush
        {
            get
            {
                return m_highWayBrush;
            }
        }
        /// <summary>
        /// Every road-number kind returns m_codeFrameBrush here, rather than its background brush
        /// as the place-name kinds do.
        /// </summary>
        public static SolidColorBrush HighWayFrameBrush
        {
            get
            {
                return m_codeFrameBrush;
            }
        }
        public static SolidColorBrush HighWayFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush ProvinceWayBackgroundBrush
        {
            get
            {
                return m_provinceWayBrush;
            }
        }
        public static SolidColorBrush ProvinceWayFrameBrush
        {
            get
            {
                return m_codeFrameBrush;
            }
        }
        public static SolidColorBrush ProvinceWayFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        }

        public static SolidColorBrush CountyWayBackgroundBrush
        {
            get
            {
                return m_countyWayBrush;
            }
        }
        public static SolidColorBrush CountyWayFrameBrush
        {
            get
            {
                return m_codeFrameBrush;
            }
        }
        public static SolidColorBrush CountyWayFontBrush
        {
            get
            {
                return m_fontBrush;
            }
        } 
        #endregion

        #region PolygonGeometry
        /// <summary>
        /// These are XNA colors, not Silverlight brushes, for text drawn with the polygon geometry.
        /// There are two day variants and one night color.
        /// </summary>
        public static Color LightDayFontColor
        {
            get
            {
                return m_lightDayFontColor;
            }
        }

        public static Color DarkDayFontColor
        {
            get
            {
                return m_darkDayFontColor;
            }
        }

        /// <summary>
        /// Built on each read from Color.White; there is no backing field.
        /// </summary>
        public static Color NightFontColor
        {
            get
            {
                return Color.White;
            }
        } 
        #endregion

        #region Private Members
        /// <summary>
        /// Opaque, with equal R, G and B, so it is a neutral gray.
        /// </summary>
        private static Color m_lightDayFontColor = new Color() { A = 0xFF, R = 0x2C, G = 0x2C, B = 0x2C };
        private static Color m_darkDayFontColor = Color.Black;
        #endregion

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each TextIconType can
        /// appear only once here. Each entry gets its own FontParameter, but the brushes inside are
        /// the shared instances.
        /// </summary>
        static FontPalette()
        {
            Current.Add(TextIconType.高速编号, new FontParameter { BackGroundBrush = HighWayBackgroundBrush, FrameBrush = HighWayFrameBrush, FontBrush = HighWayFontBrush });
            // 国道编号 reuses the HighWay brushes, so it draws the same as 高速编号.
            Current.Add(TextIconType.国道编号, new FontParameter { BackGroundBrush = HighWayBackgroundBrush, FrameBrush = HighWayFrameBrush, FontBrush = HighWayFontBrush });
            Current.Add(TextIconType.省道编号, new FontParameter { BackGroundBrush = ProvinceWayBackgroundBrush, FrameBrush = ProvinceWayFrameBrush, FontBrush = ProvinceWayFontBrush });
            Current.Add(TextIconType.县道编号, new FontParameter { BackGroundBrush = CountyWayBackgroundBrush, FrameBrush = CountyWayFrameBrush, FontBrush = CountyWayFontBrush });
            Current.Add(TextIconType.村, new FontParameter { BackGroundBrush = HamletBackgroundBrush, FrameBrush = HamletFrameBrush, FontBrush = HamletFontBrush });
            Current.Add(TextIconType.区县, new FontParameter { BackGroundBrush = AreaBackgroundBrush, FrameBrush = AreaFrameBrush, FontBrush = AreaFontBrush });
        }
    }
}
