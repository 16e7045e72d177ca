using UnityEngine;

namespace GameSQLData
{
    public class Map
    {
        public Map() { }

        public int id { get; set; }
        /// <summary>
        /// 地图名字，逻辑上使用
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 显示地图名字
        /// </summary>
        public string map_name { get; set; }
        /// <summary>
        /// 游戏模式
        /// </summary>
        public string game_mode { get; set; }
        /// <summary>
        /// 默认角色类型,读表人员屏蔽改内容
        /// </summary>
        public string polymorph_type { get; set; }
        /// <summary>
        /// 复活点
        /// </summary>
        public string safe_point { get; set; }
    }
}
