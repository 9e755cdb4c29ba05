// Generated table code for the ball config table (TabtoyDataBaseBin/DataConfig_BallConfig).
using System.Collections.Generic;

namespace DataBase
{
    public partial class DataConfig_BallConfig
    {
        public List<BallConfigDefine> PlayerStat = new List<BallConfigDefine>();

        Dictionary<int, BallConfigDefine> _PlayerStatByID = new Dictionary<int, BallConfigDefine>();

        public BallConfigDefine GetPlayerStatByID(int ID)
        {
            BallConfigDefine ret;
            _PlayerStatByID.TryGetValue(ID, out ret);
            return ret;
        }

        public static void Deserialize(DataConfig_BallConfig ins, tabtoy.DataReader reader)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var element = new BallConfigDefine();
                BallConfigDefine.Deserialize(element, reader);
                ins.PlayerStat.Add(element);
                ins._PlayerStatByID.Add(element.ID, element);
            }
        }
    }

    public partial class BallConfigDefine
    {
        public int ID;

        public static void Deserialize(BallConfigDefine ins, tabtoy.DataReader reader)
        {
            ins.ID = reader.ReadInt32();
        }
    }
}
