/*
 * Keeps day and night POI icon textures in two dictionaries keyed by ushort ids parsed from
 * hexadecimal strings. The static constructor only creates the empty tables and derives the
 * default, bus, favorite and history ids, each as an int and as its decimal string. LoadTexture2D
 * fills both tables once from a ContentManager and must run before lookups. Icons in the
 * color-change list get separate Day and Night assets, while the others load one Common asset that
 * both tables share.
 */
#region Using Directives

using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Graphics;

#endregion Using Directives

namespace Elnodor.LBS.View
{
	public static class POITextureTable
	{
		#region TextureTable
		public static readonly Dictionary<ushort, Texture2D> DayTextureTable;
		public static readonly Dictionary<ushort, Texture2D> NightTextureTable;
		/// <summary>
		/// Set only after every texture has loaded, so a second call after a successful load throws
		/// InvalidOperationException.
		/// </summary>
		private static bool Loaded = false;

        /// <summary>
        /// Each number is parsed from a hex literal in the static constructor. Its String twin is
        /// the decimal ToString of the same value, not the hex text.
        /// </summary>
        public static int DefaultIconNumber { get; private set; }
        public static int BusIconNumber { get; private set; }
        public static int FavoriteNumber { get; private set; }
        public static int HistoryNumber { get; private set; }
        public static string DefaultIconString { get; private set; }
        public static string BusIconString { get; private set; }
        public static string FavoriteString { get; private set; }
        public static string HistoryString { get; private set; }
		
		//highlight texture
		public const string SubwayString = "16896";
        public const string SubwayGateString = "18688";
		public const string BusString = "17152";
		public const string 行政中心 = "49024";
		public const string 敏感岛屿 = "49025";
		public const string 首都 = "49026";
		public const string 省直辖市 = "49027";
		public const string 省会 = "49028";
		public const string 市 = "49029";
		public const string 区县 = "49030";
		public const string 乡镇 = "49031";
		public const string 村 = "49032";
		public const string 特别行政区 = "49033";
		public const string 国家 = "49040";

		static POITextureTable()
		{
			DayTextureTable = new Dictionary<ushort, Texture2D>();
			NightTextureTable = new Dictionary<ushort, Texture2D>();

            // load common default icon
            DefaultIconNumber = int.Parse("BF80", NumberStyles.HexNumber);
            BusIconNumber = int.Parse("4300", NumberStyles.HexNumber);
            DefaultIconString = DefaultIconNumber.ToString();
            BusIconString = BusIconNumber.ToString();
            FavoriteNumber = int.Parse("0019", NumberStyles.HexNumber);
            FavoriteString = FavoriteNumber.ToString();
            HistoryNumber = int.Parse("0020", NumberStyles.HexNumber);
            HistoryString = HistoryNumber.ToString();
		}
        public static void LoadTexture2D(ContentManager content)
		{
            // If a load fails partway, Loaded stays false but the entries already added remain, so
            // a retry throws from Dictionary.Add on the first repeated id.
            if (Loaded) throw new System.InvalidOperationException();
           
            // Asset names are "POI/Day/0x" and "POI/Night/0x" plus the entry exactly as written,
            // so "1000" loads "POI/Day/0x1000" and "POI/Night/0x1000". The default icon's "BF80"
            // is in this list.
            List<string> tableIconColorChange = new List<string>()
            {//color change icon number
                "1000","1080","1100","1180","1200",//货币
                "2000","2080","2100","2180","2200","2280","2380","2400","2480","2F80",
                "3000","3080","3090","3100","3180",
                "4000","4080","4180","4280","4500","4680","4780","4880",
                "5000","5080","5081","5082","5083","5084","508F","5180","5200","5280",
                "6000","6080","6100","6180","6200",
                "7000","7080","7100","7180","7200","7280","7300","7800","7880","7900","7980","7A00","7A80","7B00","7B80","7F80",
                "8000","8080","8100","8180",
                "9000","9080","9100","9180","9200","9280","9380",
                "A000","A080","A100","A180","A200","A280","A302","A380","A500","A580","A600","A780","A800","A880",
                "B000","B080","B100","B180","B200","B280","B300","B780","B800","B880","B900","BF80",
                "C000","C180","C200","C280","C300","C400","C480","C500",
                "D000"
            };
            // Holds the favorite, history and bus ids from the static constructor. An id listed in
            // both lists would make Add throw.
            List<string> tableIconNoColorChange = new List<string>()
            {
                "0019","0020",//history or favorite
                "4200","4300","4700","4800","4900",//桩，消防栓
                "BF81","BF82","BF83","BF84","BF85","BF86","BF87","BF88","BF89"//未归类
            };

            foreach (string number in tableIconColorChange)
            {
                ushort poiId = ushort.Parse(number, NumberStyles.HexNumber);
                Texture2D img = content.Load<Texture2D>("POI/Day/0x" + number);
                DayTextureTable.Add(poiId, img);
                img = content.Load<Texture2D>("POI/Night/0x" + number);
                NightTextureTable.Add(poiId, img);
            }
            foreach (string number in tableIconNoColorChange)
            {
                ushort poiId = ushort.Parse(number, NumberStyles.HexNumber);
                Texture2D img = content.Load<Texture2D>("POI/Common/0x" + number);
                DayTextureTable.Add(poiId, img);
                // Both tables reference the same Texture2D instance for these ids.
                NightTextureTable.Add(poiId, img);
            }
			Loaded = true;
		}
		#endregion
	}

}
