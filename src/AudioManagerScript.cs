/*
 * Holds one shared instance that forwards sound requests to the ItselfAudio component on the
 * object tagged audio. Most requests go through only when the Exchange effect or background-music
 * flag is on. The instance is built on first access to the class, so the tagged object must
 * already exist at that point.
 */
using UnityEngine;

public class AudioManagerScript {
	
	static AudioManagerScript am = new AudioManagerScript();

	public int num = 0;
	public ItselfAudio mainAudioScript;
	
	private AudioManagerScript(){
		mainAudioScript = GameObject.FindGameObjectWithTag("audio").GetComponent<ItselfAudio>();
	}

	public static AudioManagerScript getInstance(){
		return am;
	}

	//背景音乐
	public void setBGmusic(bool b, string t){
		//主背景音乐
		if(Exchange.isBGSound){
			mainAudioScript.receiveBG(b,t);
		}else{
			// With background music switched off, the request is turned into a stop whatever b
			// asks for.
			mainAudioScript.receiveBG(false,t);
		}
	}

	//设置听筒
	public void setListener(bool b){
		mainAudioScript.setListener (b);
	}

	//button声音,参数t:主页的button声音是home
	public void playButton(string t){
		if(Exchange.isEffect){
			mainAudioScript.receiveButton(t);
		}
	}
	//button声音
	public void playButton(){
		if(Exchange.isEffect){
			mainAudioScript.receiveButton("nor");
		}
	}

	public void playOMAButton(){
		if (Exchange.isEffect) {
			mainAudioScript.playOMAButton ();
		}
	}

	public void playFindButton(){
		if (Exchange.isEffect) {
			mainAudioScript.playFindButton ();
		}
	}
	
	public void playOMAMapButton(){
		if (Exchange.isEffect) {
			mainAudioScript.playOMAMapButton ();
		}
	}

	//绘画
	public void playPaint(bool isPlay){
		if(Exchange.isEffect){
			mainAudioScript.playPaint(isPlay);
		}
	}
	//到家
	public void playTiny(){
	}
	//笔小人
	public void playPenSmile(){
		if(Exchange.isEffect){
			mainAudioScript.playPenSmile();
		}
	}
	//到家以及答题正确
	public void playSuccess(GameObject father=null){
		if(Exchange.isEffect){
			mainAudioScript.playSuccess(father);
		}
	}

	/// <summary>
	/// Not gated by the flags, so clips are installed even while effects are off.
	/// </summary>
	public void setEffectCommon(AssetBundle bundle){
		mainAudioScript.setEffectCommon (bundle);
	}

	public void playEffect(int i){
		if(Exchange.isEffect){
			mainAudioScript.playEffect(i);
		}
	}
	public void playNum(int i){
		if(Exchange.isEffect){
			mainAudioScript.playNum(i);
		}
	}

	/// <summary>
	/// Stopping and clearing are not gated by Exchange.isEffect, so sounds can be silenced even
	/// with effects off.
	/// </summary>
	public void muteEffect(){
		mainAudioScript.muteEffect ();
	}

	public void playHaha(){
		if (Exchange.isEffect) {
			mainAudioScript.playHaha ();
		}
	}

	public void stopHaha(){
		mainAudioScript.stopHaha ();
	}

}
