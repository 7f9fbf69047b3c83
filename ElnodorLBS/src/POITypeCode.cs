/*
 * Builds, once, a fixed two-level table of POI type codes. The static constructor adds thirteen
 * top-level codes in ascending numeric order, and ConvertToBigType attaches a hard-coded list of
 * child codes to each. Top-level nodes are marked HasChildren, while child nodes keep the default
 * false and an empty Children list, so the tree never goes deeper than two levels. For each of the
 * thirteen top-level codes, the first child repeats the parent's own code, so a parent also
 * appears as one of its own children. Codes are stored and matched as strings, not numbers.
 */
using System;
using System.Collections.Generic;

namespace Elnodor.LBS
{
    public class POITypeCode
    {
        /// <summary>
        /// Top-level entries in the order added below; readonly fixes only the reference, so the
        /// list itself can still be changed by callers.
        /// </summary>
        public static readonly List<ClassCode> POITypeCodeList;

        /// <summary>
        /// Each call builds an independent node, and the order of these calls is the order callers
        /// see when iterating POITypeCodeList.
        /// </summary>
        static POITypeCode()
        {
            POITypeCodeList = new List<ClassCode>();
            POITypeCodeList.Add(ConvertToBigType("4096"));
            POITypeCodeList.Add(ConvertToBigType("8192"));
            POITypeCodeList.Add(ConvertToBigType("12288"));
            POITypeCodeList.Add(ConvertToBigType("16384"));
            POITypeCodeList.Add(ConvertToBigType("20480"));
            POITypeCodeList.Add(ConvertToBigType("24576"));
            POITypeCodeList.Add(ConvertToBigType("28672"));
            POITypeCodeList.Add(ConvertToBigType("32768"));
            POITypeCodeList.Add(ConvertToBigType("36864"));
            POITypeCodeList.Add(ConvertToBigType("40960"));
            POITypeCodeList.Add(ConvertToBigType("45056"));
            POITypeCodeList.Add(ConvertToBigType("49024"));
            POITypeCodeList.Add(ConvertToBigType("49152"));
        }


        /// <summary>
        /// A table node holding a code string, a HasChildren flag and a list of child nodes.
        /// </summary>
        public class ClassCode
        {
            /// <summary>
            /// Kept as a string, e.g. "4096"; ConvertToBigType matches it by exact string
            /// comparison, so "04096" or " 4096" would not find the "4096" case.
            /// </summary>
            public string POITypeCode{get;set;}

            /// <summary>
            /// Set to true only for top-level nodes in ConvertToBigType, while child nodes created
            /// with object initializers leave it false. It is stored separately, not computed from
            /// Children.Count, so it stays true even if a caller later empties Children.
            /// </summary>
            public Boolean HasChildren { get; set; }

            /// <summary>
            /// Starts as an empty list so that children can be appended right after construction
            /// without a null check.
            /// </summary>
            private List<ClassCode> m_children = new List<ClassCode>();

            /// <summary>
            /// The setter replaces the whole list, while ConvertToBigType only appends through the
            /// getter.
            /// </summary>
            public List<ClassCode> Children
            {
                get { return m_children; }
                set { m_children = value; }
            }
        }

        /// <summary>
        /// Creates the top-level node for the given code, marks it HasChildren, and fills Children
        /// from the switch below. A new node is built on each call, so the thirteen calls in the
        /// static constructor yield thirteen separate subtrees that share no child objects.
        /// </summary>
        static ClassCode ConvertToBigType(string POITypeCode)
        {
            ClassCode model = new ClassCode();
            model.POITypeCode = POITypeCode;
            // Set to true whatever code is passed, including a code that only reaches the default
            // branch.
            model.HasChildren = true;

            // An exact, case-sensitive string switch; a code with no matching case falls to
            // default.
            switch (POITypeCode)
            {
                // Five children, led by the parent code "4096".
                case "4096":
                    model.Children.Add(new ClassCode() { POITypeCode = "4096" });
                    model.Children.Add(new ClassCode() { POITypeCode = "4224" });
                    model.Children.Add(new ClassCode() { POITypeCode = "4352" });
                    model.Children.Add(new ClassCode() { POITypeCode = "4480" });
                    model.Children.Add(new ClassCode() { POITypeCode = "4608" });
                    break;
                // Ten children, led by "8192"; the last one, "12160", is still listed under this
                // parent rather than under "12288".
                case "8192":
                    model.Children.Add(new ClassCode() { POITypeCode = "8192" });
                    model.Children.Add(new ClassCode() { POITypeCode = "8320" });
                    model.Children.Add(new ClassCode() { POITypeCode = "8448" });
                    model.Children.Add(new ClassCode() { POITypeCode = "8576" });
                    model.Children.Add(new ClassCode() { POITypeCode = "8704" });
                    model.Children.Add(new ClassCode() { POITypeCode = "8832" });
                    model.Children.Add(new ClassCode() { POITypeCode = "9088" });
                    model.Children.Add(new ClassCode() { POITypeCode = "9216" });
                    model.Children.Add(new ClassCode() { POITypeCode = "9344" });
                    model.Children.Add(new ClassCode() { POITypeCode = "12160" });
                    break;
                // Four children, led by "12288".
                case "12288":
                    model.Children.Add(new ClassCode() { POITypeCode = "12288" });
                    model.Children.Add(new ClassCode() { POITypeCode = "12416" });
                    model.Children.Add(new ClassCode() { POITypeCode = "12544" });
                    model.Children.Add(new ClassCode() { POITypeCode = "12672" });
                    break;
                // Thirteen children, led by "16384", in ascending order.
                case "16384":
                    model.Children.Add(new ClassCode() { POITypeCode = "16384" });
                    model.Children.Add(new ClassCode() { POITypeCode = "16512" });
                    model.Children.Add(new ClassCode() { POITypeCode = "16768" });
                    model.Children.Add(new ClassCode() { POITypeCode = "16896" });
                    model.Children.Add(new ClassCode() { POITypeCode = "17024" });
                    model.Children.Add(new ClassCode() { POITypeCode = "17152" });
                    model.Children.Add(new ClassCode() { POITypeCode = "17664" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18048" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18176" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18304" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18432" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18560" });
                    model.Children.Add(new ClassCode() { POITypeCode = "18688" });
                    break;
                // Nine children, led by "20480"; four of them, "20609" to "20612", are consecutive
                // values.
                case "20480":
                    model.Children.Add(new ClassCode() { POITypeCode = "20480" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20609" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20610" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20611" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20612" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20623" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20864" });
                    model.Children.Add(new ClassCode() { POITypeCode = "20992" });
                    model.Children.Add(new ClassCode() { POITypeCode = "21120" });
                    break;
                // Five children, led by "24576".
                case "24576":
                    model.Children.Add(new ClassCode() { POITypeCode = "24576" });
                    model.Children.Add(new ClassCode() { POITypeCode = "24704" });
                    model.Children.Add(new ClassCode() { POITypeCode = "24832" });
                    model.Children.Add(new ClassCode() { POITypeCode = "24960" });
                    model.Children.Add(new ClassCode() { POITypeCode = "25088" });
                    break;
                // Sixteen children, the longest list in this switch, led by "28672".
                case "28672":
                    model.Children.Add(new ClassCode() { POITypeCode = "28672" });
                    model.Children.Add(new ClassCode() { POITypeCode = "28800" });
                    model.Children.Add(new ClassCode() { POITypeCode = "28928" });
                    model.Children.Add(new ClassCode() { POITypeCode = "29056" });
                    model.Children.Add(new ClassCode() { POITypeCode = "29184" });
                    model.Children.Add(new ClassCode() { POITypeCode = "29312" });
                    model.Children.Add(new ClassCode() { POITypeCode = "29440" });
                    model.Children.Add(new ClassCode() { POITypeCode = "30720" });
                    model.Children.Add(new ClassCode() { POITypeCode = "30848" });
                    model.Children.Add(new ClassCode() { POITypeCode = "30976" });
                    model.Children.Add(new ClassCode() { POITypeCode = "31104" });
                    model.Children.Add(new ClassCode() { POITypeCode = "31232" });
                    model.Children.Add(new ClassCode() { POITypeCode = "31360" });
                    model.Children.Add(new ClassCode() { POITypeCode = "31488" });
                    model.Children.Add(new ClassCode() { POITypeCode = "31616" });
                    model.Children.Add(new ClassCode() { POITypeCode = "32640" });
                    break;
                // Four children, led by "32768".
                case "32768":
                    model.Children.Add(new ClassCode() { POITypeCode = "32768" });
                    model.Children.Add(new ClassCode() { POITypeCode = "32896" });
                    model.Children.Add(new ClassCode() { POITypeCode = "33024" });
                    model.Children.Add(new ClassCode() { POITypeCode = "33152" });
                    break;
                // Seven children, led by "36864".
                case "36864":
                    model.Children.Add(new ClassCode() { POITypeCode = "36864" });
                    model.Children.Add(new ClassCode() { POITypeCode = "36992" });
                    model.Children.Add(new ClassCode() { POITypeCode = "37120" });
                    model.Children.Add(new ClassCode() { POITypeCode = "37248" });
                    model.Children.Add(new ClassCode() { POITypeCode = "37376" });
                    model.Children.Add(new ClassCode() { POITypeCode = "37504" });
                    model.Children.Add(new ClassCode() { POITypeCode = "37760" });
                    break;
                // Fourteen children, led by "40960".
                case "40960":
                    model.Children.Add(new ClassCode() { POITypeCode = "40960" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41088" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41216" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41344" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41472" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41600" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41730" });
                    model.Children.Add(new ClassCode() { POITypeCode = "41856" });
                    model.Children.Add(new ClassCode() { POITypeCode = "42240" });
                    model.Children.Add(new ClassCode() { POITypeCode = "42368" });
                    model.Children.Add(new ClassCode() { POITypeCode = "42496" });
                    model.Children.Add(new ClassCode() { POITypeCode = "42880" });
                    model.Children.Add(new ClassCode() { POITypeCode = "43008" });
                    model.Children.Add(new ClassCode() { POITypeCode = "43136" });
                    break;
                // Ten children, led by "45056".
                case "45056":
                    model.Children.Add(new ClassCode() { POITypeCode = "45056" });
                    model.Children.Add(new ClassCode() { POITypeCode = "45184" });
                    model.Children.Add(new ClassCode() { POITypeCode = "45312" });
                    model.Children.Add(new ClassCode() { POITypeCode = "45568" });
                    model.Children.Add(new ClassCode() { POITypeCode = "45696" });
                    model.Children.Add(new ClassCode() { POITypeCode = "45824" });
                    model.Children.Add(new ClassCode() { POITypeCode = "46976" });
                    model.Children.Add(new ClassCode() { POITypeCode = "47104" });
                    model.Children.Add(new ClassCode() { POITypeCode = "47232" });
                    model.Children.Add(new ClassCode() { POITypeCode = "47360" });
                    break;
                // Eleven children, led by "49024"; after it the codes step by one from "49025" to
                // "49033", and the list ends with "49040".
                case "49024":
                    model.Children.Add(new ClassCode() { POITypeCode = "49024" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49025" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49026" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49027" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49028" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49029" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49030" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49031" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49032" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49033" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49040" });
                    break;
                // Serves "49152", the last top-level code, with seven children led by "49152"; any
                // unlisted code passed in would get these same seven children.
                default:
                    model.Children.Add(new ClassCode() { POITypeCode = "49152" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49536" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49664" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49792" });
                    model.Children.Add(new ClassCode() { POITypeCode = "49920" });
                    model.Children.Add(new ClassCode() { POITypeCode = "50176" });
                    model.Children.Add(new ClassCode() { POITypeCode = "50432" });
                    break;
            }

            // Returned with its children already attached; each child here has an empty Children
            // list and HasChildren false.
            return model;
        }

    }
}
