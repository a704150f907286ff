/*
 * Loads an XOR-encoded asset bundle of common sound effects from StreamingAssets, hands its clips
 * to the audio manager, then opens the home scene. Start copies the tag of go into
 * Exchange.all2ToB before the load begins, because Decryption reads the key from there. safeCall
 * separately lets the game invoke methods on the running Android activity.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AndroidUnityInteraction : MonoBehaviour {
	public bool isDeleteData;
	public GameObject go;
	private string payCallBackName;

	void Start () {
		if(isDeleteData){
			PlayerPrefs.DeleteAll();
		}
		// Keeps this object alive across scene loads, including the home scene opened once the
		// sounds are ready.
		DontDestroyOnLoad(this);
		Exchange.all2ToB = go.tag;

		loadSoundCommon();
	}

	/// <summary>
	///进来就获取  
	/// </summary>
	public void loadSoundCommon(){
		string wPath = string.Empty;
		//获得系统语言  
		if (Application.systemLanguage.Equals(SystemLanguage.Chinese) || Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified) || Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional)) {
			//获得平台  
			if (Application.platform == RuntimePlatform.Android){
				wPath = Application.streamingAssetsPath + "/sytatraFiles/soundCommonB.sytatra";
			}else{
				wPath = "file://" + Application.streamingAssetsPath + "/sytatraFiles/soundCommonB.sytatra";
			}
		}else{
			//获得平台  
			if (Application.platform == RuntimePlatform.Android){
				wPath = Application.streamingAssetsPath + "/sytatraFiles/soundCommonB.sytatra";
			}else{
				wPath = "file://" + Application.streamingAssetsPath + "/sytatraFiles/soundCommonB.sytatra";
			}
		}
		StartCoroutine (LoadSoundBytes (wPath));
	}

	IEnumerator LoadSoundBytes(string path)  
	{  
		WWW bundle = new WWW (path);  

		// Waits until the download completes before its bytes are read.
		while (!bundle.isDone) {  
			yield return bundle;  
		}  

		byte[] data = bundle.bytes;
		bundle.Dispose ();
		//解密  
		byte[] decryptedData = Decryption (data);
		data = null;  
		LoadSoundAsset (decryptedData);
	}
	    
	void LoadSoundAsset(byte[] decryptedData){
		Dictionary<string, AudioClip> soundDic = new Dictionary<string, AudioClip> ();
		AssetBundle bundle = AssetBundle.LoadFromMemory(decryptedData);
		// Clips are loaded out of the bundle here, and Unload(false) below then frees the bundle
		// but leaves those loaded clips usable.
		AudioManagerScript.getInstance ().setEffectCommon (bundle);
		//释放掉资源  
		bundle.Unload(false);  
		//释放掉不使用的资源  
		Resources.UnloadUnusedAssets();
		Application.LoadLevel("home" );
	}  

	private byte[] Decryption(byte[] data)  
	{  
		// Works on a copy so the downloaded array stays unchanged.
		byte[] wDecryptedBytes = new byte[data.Length];
		for(int i=0;i<data.Length;i++){
			wDecryptedBytes [i] = data [i];
		}
		string wPstr = Exchange.all2ToB;
		packXor(wDecryptedBytes, wDecryptedBytes.Length, wPstr);
		return wDecryptedBytes;  
	}

	private void packXor(byte[] _data, int _len, string _pstr)  
	{  
		int wLen = _len;  
		int wN = 0;  
		// Cycles through the key characters: with a 3-character key, bytes 0 to 4 use key
		// positions 0, 1, 2, 0, 1. Applying the same XOR twice gives back the input.
		for (int i = 0; i < wLen; ++i)  
		{  
			if (wN >= _pstr.Length)  
				wN = 0;  
			_data [i] ^= (byte)_pstr [wN++];  
		}  
	}

	public void safeCall(string method, params object[] args){
		// Reaches the running Android activity through UnityPlayer's static field, calls the named
		// Java method with args, then disposes both Java references.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call (method, args);
		jo.Dispose ();
		jc.Dispose ();
	}
}
