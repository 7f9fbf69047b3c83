/*
 * Plain data holder with settable properties for one guidance item: distances, a guide code,
 * content lines and a facility status.
 */
namespace Elnodor.LBS
{
    /// <summary>
    /// 设施细节项
    /// </summary>
    public sealed class FacilityGuidItem
    {
        public ushort GuideAheadDistance
        {
            get;
            set;
        }

        /// <summary>
        /// Signed, unlike GuideAheadDistance, so it can hold negative values.
        /// </summary>
        public short GuidDisapperDistance
        {
            get;
            set;
        }

        public uint DistanceFromStart
        {
            get;
            set;
        }

        public GuideCode GuideCode
        {
            get;
            set;
        }

        public string[] GuideContent
        {
            get;
            set;
        }

        public FacilityStatus FacilityStatus
        {
            get;
            set;
        }
    }
}
