/*
 * Loads binary tabtoy config tables from Resources and serves ball config rows. Both public
 * getters share one lazily built DataConfig_BallConfig. Whichever getter is called first reads
 * "TabtoyDataBaseBin/DataConfig_BallConfig", checks its header and deserializes it. Later calls
 * reuse the cached object.
 */
using UnityEngine;
using tabtoy;
using DataBase;
using System.IO;
using System.Collections.Generic;

public class BinDataReader : Singleton<BinDataReader>
{
    private DataConfig_BallConfig _ballConfig = null;

    protected override void Init()
    {
    }
    protected override void UnInit()
    {
    }

    /// <summary>
    /// Returns a reader positioned after the header, or null with a warning when ReadHeader reports
    /// failure; callers pass the result straight to Deserialize.
    /// </summary>
    private DataReader GetDataReader(string dataConfigName)
    {
        MemoryStream ms = new MemoryStream(StackBall_ResManager.Instance.LoadDataConfig("TabtoyDataBaseBin/"+ dataConfigName));
        ms.Position = 0;

        DataReader reader = new DataReader(ms);
        //先读取头
        if (reader.ReadHeader())
        {
            return reader;
        }
        else
        {
            Debug.LogWarning("#BinDataReader#Combine file corrupted!");
            return null;
        }
    }

    /// <summary>
    /// 获取角色状态
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public BallConfigDefine GetPlayerStatData(int id)
    {
        if (_ballConfig == null)
        {
            _ballConfig = new DataConfig_BallConfig();
            DataConfig_BallConfig.Deserialize(_ballConfig, GetDataReader("DataConfig_BallConfig"));
        }

        return _ballConfig.GetPlayerStatByID(id);
    }

    public List<BallConfigDefine> GetPlayerStatList()
    {
        if (_ballConfig == null)
        {
            _ballConfig = new DataConfig_BallConfig();
            DataConfig_BallConfig.Deserialize(_ballConfig, GetDataReader("DataConfig_BallConfig"));
        }

        return _ballConfig.PlayerStat;
    }
}
