namespace Rendarix.View.Common
{
    /// <summary>
    /// 交通方式
    /// </summary>
    public enum VehicleType
    {
        /// <summary>无效</summary>
        Invaild = 0,

        /// <summary>步行</summary>
        Foot,

        /// <summary>公交</summary>
        Bus,

        /// <summary>汽车</summary>
        Car
    }
}
