using UnityEngine;

/// <summary>
/// The exit and rest dialog: shows its type as the title and tells the caller which button was pressed.
/// </summary>
public class PanelExit : MonoBehaviour {

	private Callback<string> callback;

	public void initDelegate(string type, Callback<string> callback){
		this.callback = callback;
		GetComponent<tk2dSprite>().SetSprite(type);
	}

	//关闭按钮
	void onClose(){
		callback("close");
	}

	//退出按钮
	void onQuit(){
		callback("quit");
	}
}
