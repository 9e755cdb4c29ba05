/*
 * Thin wrappers over Resources.Load: prefabs under "Prefabs/", materials under "Materials/", and
 * raw TextAsset bytes for the data configs.
 */
using UnityEngine;
public class StackBall_ResManager : Singleton<StackBall_ResManager> {
    /// <summary>
    /// 加载预设体
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject LoadeGameObjectPrefabs(string name) {
        return Resources.Load<GameObject>("Prefabs/" + name);
    }
    public Material LoadeMaterial(string name) {
        return Resources.Load<Material>("Materials/" + name);
    }
    /// <summary>
    /// 加载数据配置
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public byte[] LoadDataConfig(string path)
    {
        // A missing asset logs two errors, first for the asset and then for the data, and the
        // method returns null; otherwise it returns the asset's bytes.
        byte[] bytes = null;

        TextAsset text = Resources.Load<TextAsset>(path);

        if (text != null)
        {
            bytes = text.bytes;
        }
        else
        {
            Debug.LogError("Cannot find data config, path: " + path);
        }

        if (bytes != null)
        {
            return bytes;
        }

        Debug.LogError("Cannot find data in path: " + path);
        return null;
    }

    protected override void Init()
    {
    }

    protected override void UnInit()
    {
    }
}
