namespace Elnodor.LBS
{
    /// <summary>
    /// 查询站点信息的结构
    /// </summary>
    public class StationInfo
    {
        ///<summary>
        ///车站名称
        ///</summary>
        public string Name { get; set; }
        ///<summary>
        ///车站类型
        ///</summary>
        public StationType StationType { get; set; }

        /// <summary>
        /// Output looks like "Name = ..., StationType = ...", with two spaces after the comma.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name = {0},  StationType = {1}",
                Name, StationType);
        }
    }
}
