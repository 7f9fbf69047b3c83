/*
 * Builds, once, a fixed two-level table of activity categories. The static constructor adds nine
 * top-level entries coded "1" to "9", and ConvertToBigType gives each one a hard-coded list of
 * child type codes. Child nodes carry no further children, and some child codes appear under more
 * than one parent, e.g. "24704" under "2", "3" and "7". Every child code listed here also appears
 * among the child codes of POITypeCode.
 */
using System.Collections.Generic;

namespace Elnodor.LBS
{
    public class POIActivityTypeCode
    {
        /// <summary>
        /// Top-level entries in the order "1" to "9"; readonly fixes only the reference, so callers
        /// can still change the list.
        /// </summary>
        public static readonly List<ClassActivityCode> POIActivityTypeCodeList;

        static POIActivityTypeCode()
        {
            // The order of these calls is the order callers see when iterating the list.
            POIActivityTypeCodeList = new List<ClassActivityCode>();
            POIActivityTypeCodeList.Add(ConvertToBigType("1"));
            POIActivityTypeCodeList.Add(ConvertToBigType("2"));
            POIActivityTypeCodeList.Add(ConvertToBigType("3"));
            POIActivityTypeCodeList.Add(ConvertToBigType("4"));
            POIActivityTypeCodeList.Add(ConvertToBigType("5"));
            POIActivityTypeCodeList.Add(ConvertToBigType("6"));
            POIActivityTypeCodeList.Add(ConvertToBigType("7"));
            POIActivityTypeCodeList.Add(ConvertToBigType("8"));
            POIActivityTypeCodeList.Add(ConvertToBigType("9"));

        }


        /// <summary>
        /// A table node: top-level nodes get children from ConvertToBigType, while child nodes keep
        /// an empty Children list.
        /// </summary>
        public class ClassActivityCode
        {
            public string POITypeCode { get; set; }

            /// <summary>
            /// Initialized so that a new node's Children is never null; the setter can still
            /// replace it.
            /// </summary>
            private List<ClassActivityCode> m_children = new List<ClassActivityCode>();

            public List<ClassActivityCode> Children
            {
                get { return m_children; }
                set { m_children = value; }
            }
        }

        /// <summary>
        /// Creates a node for the given code and adds its children by exact string match on that
        /// code, returning a fresh node on each call.
        /// </summary>
        static ClassActivityCode ConvertToBigType(string POIActivityTypeCode)
        {
            ClassActivityCode model = new ClassActivityCode();
            model.POITypeCode = POIActivityTypeCode;
            // There is no case for "4", so "4" falls to default and gets the same eight children
            // as "9"; any other unlisted code would as well.
            switch (POIActivityTypeCode)
            {
                case "1":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "4224" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "4352" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "4480" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "4608" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20609" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20610" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20611" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20612" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20623" });
                    break;
                case "2":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "24704" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "24832" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "24960" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "25088" });
                    break;
                // Two children, one of which ("24704") is also listed under "2" and "7".
                case "3":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "12544" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "24704" });
                    break;
                case "5":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "28800" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "28928" });
                    break;
                case "6":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "36992" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "37120" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "37248" });
                    break;
                case "7":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "47232" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "24704" });
                    break;
                case "8":
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "9216" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "9344" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "9088" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "32896" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "33024" });
                    break;
                // Reached by "4", "9" and any code not matched above.
                default:
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "8320" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "8448" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "8576" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "8704" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "8832" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20864" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "20992" });
                    model.Children.Add(new ClassActivityCode() { POITypeCode = "33152" });
                    break;
            }

            return model;
        }
    }
}
