namespace Rendarix.View.Common
{
    /// <summary>
    /// 查看周边状态
    /// </summary>
    public enum SearchStates
    {
        /// <summary>无效</summary>
        Invalid, 

        /// <summary>路线</summary>
        Route, 

        /// <summary>车站</summary>
        Station 
    }
}
