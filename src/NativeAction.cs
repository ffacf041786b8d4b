using UnityEngine;

//every buttons on native layer is call "native" buttons.

//structure of native action
//{
//    actionName: updateMtl
//    actionDetail: {
//        targetName: target1
//        targetType: 0
//        id: June-Exhibition
//    } 
//}
[System.Serializable]
public class NativeAction
{
    public string actionName;
    public NativeActionDetail actionDetail;

    public NativeAction(string name)
    {
        actionName = name;
        actionDetail = new NativeActionDetail();
    }
}

[System.Serializable]
public class NativeActionDetail
{
    public string targetName;   //target name
    public string targetType;   //target type
    public string id;   //model id
}
