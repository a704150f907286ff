/*
 * Plays the game's background music and effects. Button and character sounds each get a temporary
 * AudioSource that is destroyed after its clip ends, so they can overlap. Numbered effects and
 * digits share m_AudioEffect and cut each other off. An asset bundle can replace the effect and
 * digit clips at runtime, and a tween-timed loop plays two laugh clips in turn.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ItselfAudio : MonoBehaviour {

	string bgType = "map";//记录播放地图还是单元，默认播放map

	/// <summary>
	/// 背景音乐
	/// </summary>
	public AudioSource m_AudioBG;

	/// <summary>
	/// 交互音效
	/// </summary>
	public AudioSource m_AudioEffect;

	//绘画
	public AudioSource m_AudioPaint;
	//主界面的按钮
	public AudioClip acButtonNormal;
	//背景音乐
	public AudioClip acBGHome;

	public AudioClip acSuccess;

	public AudioClip penSmile1;

	public AudioClip penSmile2;

	public AudioClip penSmile3;

	public AudioClip[] effects;

	public AudioClip[] nums;

	public AudioClip acOmaButton;

	public AudioClip acFindButton;

	public AudioClip acOmaMapButton;
	// Use this for initialization
	void Start () {

	}
	void Awake(){
		DontDestroyOnLoad (this.gameObject);
	}
	//背景音乐的播放
	public void receiveBG(bool b, string t){
		bgType = t;
		//打开背景音乐
		if(b){				
			// Starts the home track when idle and restarts it when another clip is playing; if it
			// is already playing, it continues untouched.
			if(!m_AudioBG.isPlaying){
				m_AudioBG.clip = acBGHome;
				m_AudioBG.Play();
			}
			else if(m_AudioBG.clip!=acBGHome){
				m_AudioBG.Stop();
				m_AudioBG.clip = acBGHome;
				m_AudioBG.Play();
			}
		}
		else{
				//背景音乐

				m_AudioBG.Stop();
		}
	}
	public void setListener(bool b){
		AudioListener listener = GetComponent<AudioListener> ();
		listener.enabled = b;
	}

	//我爱记单词中的按钮播放
	public void playOMAButton(){
		AudioSource au=gameObject.AddComponent<AudioSource>();
		au.clip=acOmaButton;
		// Zero keeps reverb zones from affecting this button sound.
		au.reverbZoneMix=0;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}

	//介绍界面中的按钮播放
	public void playFindButton(){
		AudioSource au=gameObject.AddComponent<AudioSource>();
		au.clip=acFindButton;
		au.reverbZoneMix=0;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}

	//我爱记单词中的按钮播放
	public void playOMAMapButton(){
		AudioSource au=gameObject.AddComponent<AudioSource>();
		au.clip=acOmaMapButton;
		au.reverbZoneMix=0;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}

	//按钮播放
	public void receiveButton(string t){

		if(t.Equals("nor")){
			AudioSource au=gameObject.AddComponent<AudioSource>();
			//主界面的
			au.clip=acButtonNormal;
			au.Play();
			StartCoroutine(waitToDestroy(au));
		}
	}

	//小人点击
	public void playPenSmile(){
		AudioSource au=gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		// Integer Range excludes the upper bound, so random is 1, 2 or 3.
		int random = Random.Range (1, 4);
		if (random == 1) {
			au.clip = penSmile1;
		}
		if(random == 2){
			au.clip = penSmile2;
		}
		if(random == 3){
			au.clip = penSmile3;
		}
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}

	public void playPaint(bool isPlay){
		// Stopping only clears the loop flag, so the current pass of the paint sound plays out
		// instead of cutting off.
		if (isPlay) {
			m_AudioPaint.loop = true;
			m_AudioPaint.Play ();
		} else {
			//停止
			m_AudioPaint.loop = false;
		}

	}

	public void playSuccess(GameObject father){
		AudioSource au;
		if(father!=null){
			au = father.AddComponent<AudioSource>();
		}else{
			au = gameObject.AddComponent<AudioSource>();
		}
		au.clip=acSuccess;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}

	public void playEffect(int i){
		m_AudioEffect.Stop ();
		m_AudioEffect.clip = null;
		// The index is 1-based: playEffect(1) plays effects[0].
		m_AudioEffect.clip = effects[i-1];
		m_AudioEffect.Play ();
	}

	public void playNum(int i){
		m_AudioEffect.Stop ();
		m_AudioEffect.clip = null;
		m_AudioEffect.clip = nums[i-1];
		m_AudioEffect.Play ();
	}

	public void muteEffect(){
		m_AudioEffect.Stop ();
		m_AudioEffect.clip = null;
	}

	public void setEffectCommon(AssetBundle bundle){
		// Loads assets named 1 to 6 into effects[0..5] and num1 to num10 into nums[0..9]; a
		// missing asset leaves the existing clip in that slot.
		for(int i=1;i<=6;i++){
			AudioClip a = bundle.LoadAsset(i+"") as AudioClip;
			if(a!=null){
				effects[i-1]=a;
			}
		}
		for(int i=1;i<=10;i++){
			AudioClip a = bundle.LoadAsset("num"+i) as AudioClip;
			if(a!=null){
				nums [i - 1] = a;
			}
		}
	}

	int hahaNum = 0;
	public void hahaLoop(){
		// When the source is busy, another 5-second wait starts. Pass 1 plays effects[3] and
		// schedules a new wait after its length, while pass 2 plays effects[4] and schedules
		// nothing, which ends the sequence.
		if (!m_AudioEffect.isPlaying) {
			hahaNum++;
			if (hahaNum == 1) {
				m_AudioEffect.clip = effects [3];
			} else if (hahaNum == 2) {
				m_AudioEffect.clip = effects [4];
			}
			m_AudioEffect.loop = false;
			// Timing still advances with effects off; only the sound is skipped.
			if(Exchange.isEffect){
				m_AudioEffect.Play ();
			}
			if(hahaNum != 2){
				transform.DOScaleZ(1,m_AudioEffect.clip.length).OnComplete(()=>{
					playHaha ();
				});	
			}
		} else {
			playHaha ();
		}


	}

	public void playHaha(){
		transform.DOKill ();
		// The Z-scale tween serves as a 5-second timer, and DOKill first drops any pending one so
		// only one chain runs.
		transform.DOScaleZ (1f,5f).OnStepComplete(()=>{
			hahaLoop ();
		});
	}
	public void stopHaha(){
		transform.DOKill ();
		// Resetting the count lets the next playHaha start again from effects[3].
		hahaNum = 0;
	}

	IEnumerator waitToDestroy(AudioSource au){
		yield return new WaitForSeconds(au.clip.length);
		// The component may already be gone, for example when its object was destroyed during the
		// wait.
		if(au!=null){
			au.clip=null;
			Destroy (au);
		}
	}
	IEnumerator waitToDestroy(AudioSource au,float delay){
		yield return new WaitForSeconds(au.clip.length+delay);
		if(au!=null){
			au.clip=null;
			Destroy (au);
		}
	}
}
