/*
 * Starts the pre-game scene. Awake instantiates the pre-game UI prefab and gives this scene and
 * the prefab's IUiCtrl to GameMgr before initializing that UI. It then calls IgawCtrl.InitPlugin.
 */
using UnityEngine;

public class PreGameScene : MonoBehaviour
{
    private void Awake()
    {
        GameObject uiGo = ResourceMgr.InstantiateGameObj(ResourceMgr.Load(ConstHelper.kPreGameSceneUiPfPath), Vector3.zero, Quaternion.identity, null);
        IUiCtrl uiCtrl = uiGo.GetComponent<IUiCtrl>();
        DontDestroySingleton<GameMgr>.Instance.Init(this, uiCtrl);

        uiCtrl.Init();

        IgawCtrl.InitPlugin();
    }

    void Start()
    {

    }

    void OnApplicationQuit()
    {

    }

    void OnDestroy()
    {

    }
}
