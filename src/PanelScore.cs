using UnityEngine;

/// <summary>
/// The score popup shown when a painting is finished.
/// </summary>
public class PanelScore : MonoBehaviour {

	void init(string score){
		GetComponent<tk2dTextMesh>().text = score;
	}

	//关闭按钮
	void onClose(){
		LockScreen.getInstance().unlockAll();
		Messenger.Broadcast("onChuoCallBack");
		Destroy(gameObject);
	}
}
