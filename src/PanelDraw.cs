/*
 * Runs a colouring screen. loadItem shows only the child numbered Exchange.itemNum and opens it
 * with moveToScale. moveToScale reloads the item's saved PNGs and builds one ItemData per line
 * child: its check texture marks the colourable regions and its draw texture takes the paint. A
 * press in paint mode turns the pointer into texel coordinates and picks the first ItemData whose
 * check pixel there is opaque. Update then passes each new point to setColorHand, which paints
 * only pixels of that region's check colour and counts newly filled white pixels toward a 60–100
 * score. Presses on buttonDone or a spawned tiny drag tinies instead, and quitting through the
 * back dialog writes every draw texture back as a numbered PNG.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;

public class PanelDraw : MonoBehaviour {

	public GameObject panelExitInstantiate;
	public GameObject tinyInstantiate;
	public GameObject scoreInstantiate;
	public GameObject colorInstantiate;
	private List<GameObject> item;
	private List<int> beenColorList;
	private Vector2 touchPoint = Vector2.zero;
	private Vector2 touchPointSave = Vector2.zero;
	/// <summary>
	/// Previous stroke point in texel coordinates of the current region; Vector2.zero means the
	/// stroke has no previous point yet.
	/// </summary>
	private Vector2 touchStart = Vector2.zero;
	private Vector2 touchEnd = Vector2.zero;
	private Vector3 mouseSave = Vector3.zero;
	/// <summary>
	/// Captured at each paint-mode press as currentItem's position lowered by 0.1 on y; added to
	/// every ItemData's P3 to get the world point that maps to texel (0,0).
	/// </summary>
	private Vector2 v2CurrentItemPosMove = Vector2.zero;
	/// <summary>
	/// True while a paint-mode press is held on something other than a tiny; with currentCheckIndex
	/// at -1 it paints nothing.
	/// </summary>
	private bool isHand;
	private bool isEraser;
	private bool isNormal;
	private bool isScroll;
	public Color currentColor;
	public GameObject bg;
	public GameObject bgPaint;
	public GameObject buttonEraser;
	public GameObject buttonNormalAll;
	public GameObject buttonBack;
	public GameObject buttonDone;
	public GameObject panel_down;
	private float saveButtonEraser;
	private GameObject win;
	private bool isWin;
	/// <summary>
	/// Set when setColorHand changes a draw texture and cleared by moveToScale; it decides whether
	/// savePng writes files and whether onBack shows the score.
	/// </summary>
	private bool isHaveColor;
	public Color currentCheckColor;
	/// <summary>
	/// Index into itemDataList of the region being painted, or -1 when the press missed every
	/// region.
	/// </summary>
	public int currentCheckIndex;
	public int currentItemNum;
	public long currentPaintNum;
	public Color debugColor;
	/// <summary>
	/// Filled by moveToScale in line1..lineN order, so entry i pairs with the file (i+1).png.
	/// </summary>
	private List<ItemData> itemDataList=new List<ItemData>();
	private List<string> sortingLayerNameList=new List<string>();
	private float colorPercent=0.001f;
	private bool isPaint = false;
	public bool isScale;
	private Vector3 currentItemPos;
	private Vector3 currentItemRotation;
	private Transform currentItem;
	private Vector3 buttonLeft;
	private Vector3 buttonLeft2;
	public float[] itemScale;
	/// <summary>
	/// Screen position at the last press; equality at release means a tap, and drags of items or
	/// tinies start only once the pointer differs from it.
	/// </summary>
	private Vector3 inputMouse;
	private GameObject moveItem;
	private bool isMove=false;
	private Vector3 moveV3 = Vector3.zero;
	/// <summary>
	/// Offset from the pointer to the dragged object, kept so the object does not jump to sit under
	/// the pointer.
	/// </summary>
	private Vector3 moveCha = Vector3.zero;
	/// <summary>
	/// x is the smallest and y the largest allowed x of a dragged item; moveHeight holds the
	/// largest y in x and the smallest in y.
	/// </summary>
	private Vector2 moveWidth = Vector2.zero;
	private Vector2 moveHeight = Vector2.zero;
	private bool isCanMove=false;
	private Color[] pixelsBG;
	private Texture2D bgT2d;
	private Vector2 bgP3;
	/// <summary>
	/// Score from 60 to 100, recomputed at every paint-mode release.
	/// </summary>
	private int currentPoint;
	private float scenePoint;
	/// <summary>
	/// Sprite names run tiny1 to tiny50, since int Random.Range excludes its upper bound.
	/// </summary>
	private int maxTinyNum=50;
	private List<GameObject> tinyList=new List<GameObject>();
	private GameObject tinyItem;
	private bool isMoveTinyItem=false;

	/// <summary>
	/// loadItem calls moveToScale, which sends the palette to panel_down; the rest panel is allowed
	/// only after that has happened.
	/// </summary>
	void Start()
	{
		ADControl.getInstance ().ShowTableScreenEnum (TableScreenEnum.GAME.ToString());

		buttonBack.GetComponent<tk2dSprite> ().SetSprite ("htt_button_home");

		setCurrentGO ();

		Messenger.AddListener<Color> ("color", onChangeColor);
		Messenger.AddListener ("onChuoCallBack",onChuoCallBack);

		loadItem ();
		UIAlignment ();

		ADControl.getInstance ().IsCanShowRest = true;
		ADControl.getInstance ().PanelRestShowCallBack += onPanelRestShow;
		
	}
	
	/// <summary>
	/// Sets IsShow so Update ignores input while the rest panel is open; both flags are restored
	/// only when the panel answers quit.
	/// </summary>
	void onPanelRestShow()
	{
		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance().IsShow=true;
		GameObject panelExit=(GameObject)Instantiate(panelExitInstantiate);
		panelExit.GetComponent<PanelExit> ().initDelegate ("xiuxi", delegate(string paras) {
			if (paras.Equals("quit"))
			{
				DestroyObject(panelExit);
				ADControl.getInstance().IsCanShowRest = true;
				ADControl.getInstance().IsShow=false;

			}
		});
	}

	void UIAlignment()
	{
		// When UIadaptation reports a screen wider than 16:9, the background is stretched
		// horizontally by its scale factor.
		if (UIadaptation.IsScreenAbove16_9) {
		
			bg.transform.localScale = new Vector3(UIadaptation.ScreenScale_Base16_9,1.0f, 1.0f);

		}
	}

	void Update()
	{
		// Any ADControl panel or the normal view blocks all touch handling.
		if (ADControl.getInstance().IsShow) {
			
			return;
				}
		if (isNormal) {

			return;
				}
		if (Input.GetMouseButtonDown (0))
		{
			isMove = false;
			moveItem = null;

			isMoveTinyItem=false;
			tinyItem=null;

			inputMouse=Input.mousePosition;
			touchPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			if(isPaint)
			{
				if(!isScale)
				{
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

					// Assigning the Vector3 to a Vector2 drops z.
					v2CurrentItemPosMove=currentItem.position+new Vector3(0,-0.1f,0);
					for (int i = 0; i <= itemDataList.Count-1; i++) {
						// Example: if the touch is (1.2, 0.5) world units past the region origin,
						// with SCALE 1 and localScale 1, this gives column 120 and row 50, so the
						// check pixel read is 50*CheckWidth+120.
						touchStart = touchPoint - (itemDataList [i].P3+v2CurrentItemPosMove);
						touchStart *=100;
						long row=Mathf.RoundToInt (touchStart.y / itemDataList [i].SCALE / gameObject.transform.localScale.x);
						long column=Mathf.RoundToInt (touchStart.x / itemDataList [i].SCALE / gameObject.transform.localScale.x);

						if(row<0||row>=itemDataList [i].CheckHeight||column<0||column>=itemDataList [i].CheckWidth)
						{
							continue;
						}


						Color checkPixel=itemDataList [i].Check[row*itemDataList [i].CheckWidth+column];
					
						// A transparent check pixel lies outside this line's regions, so the
						// search moves on; the first opaque hit wins even where later lines
						// overlap it.
						if(checkPixel.a.Equals(0f))
						{
							continue;
						}
						Messenger.Broadcast ("panelDownToDown");
						currentCheckColor =checkPixel;
						currentCheckIndex = i;
						isHand = true;
						touchStart = Vector2.zero;
						break;
					}
					
					// No region was hit. A press on any collider other than the listed buttons and
					// tinies starts a non-painting press with index -1, while buttonDone or a tiny
					// is picked for dragging.
					if (!isHand) {
						RaycastHit hit;
						if (Physics.Raycast (ray, out hit)) {
							if(!hit.collider.gameObject.name.Equals("back")&&!hit.collider.gameObject.name.Equals("buttonNormalAll")&&!hit.collider.gameObject.name.Equals("panel_downPen")&&!hit.collider.gameObject.name.Equals("buttonDone")&&!hit.collider.gameObject.name.Equals("tiny(Clone)")&&!hit.collider.gameObject.name.Equals("buttonEraser"))
							{
								currentCheckIndex = -1;
								isHand = true;
								touchStart = Vector2.zero;

							}
							else
							{
								if(hit.collider.gameObject.name.Equals("buttonDone"))
								{
									tinyItem=hit.collider.gameObject;
								}else if(hit.collider.gameObject.name.Equals("tiny(Clone)"))
								{
									tinyItem=hit.collider.gameObject;
								}else{
									tinyItem=null;
								}
							}
						}
						else
						{
							tinyItem=null;
						}
					}
					else
					{
						// A region was hit, but a tiny over it takes precedence: painting is
						// cancelled and the tiny is dragged.
						RaycastHit hit;
						if (Physics.Raycast (ray, out hit)) {

							if(hit.collider.gameObject.name.Equals("tiny(Clone)"))
							{
								isHand = false;
								tinyItem=hit.collider.gameObject;
							}
							else
							{
								tinyItem=null;
							}
						}
						else
						{
							tinyItem=null;
						}
					}
				}
			}
			else
			{
				// Outside paint mode, a press while the win object is shown only closes it.
				if(isWin)
				{
					isWin=false;
					Destroy(win);
					moveItem=null;
					tinyItem=null;
				}
				else
				{
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast (ray, out hit)) {
						if(hit.collider.gameObject.tag.Equals("item"))
						{
							// Items become draggable only after playWin or allColor sets
							// isCanMove, and only when their parent carries ItemMove, whose width
							// and height bound the drag.
							if(isCanMove&&hit.collider.gameObject.transform.parent.gameObject.GetComponent<ItemMove>()!=null)
							{
								moveItem=hit.collider.gameObject.transform.parent.gameObject;
								moveWidth=moveItem.GetComponent<ItemMove>().width;
								moveHeight=moveItem.GetComponent<ItemMove>().height;
							}
							else
							{
								moveItem=null;
							}
						}
						else
						{
							moveItem=null;
						}
					}
					else
					{
						moveItem=null;
					}
				}
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			isMove=false;

			isMoveTinyItem=false;
			moveItem=null;


			if (isPaint)

			{
				Messenger.Broadcast ("panelDownToUp");
				touchStart = Vector2.zero;
				isHand = false;

				AudioManagerScript.getInstance().playPaint(false);
				isScroll=false;


				// Example: two lines filled 0.5 and 1.0 give an average of 0.75, so 0.75*40+60 =
				// 90; the result is capped at 100.
				double fillSum=0;
				for (int i = 1; i <= itemDataList.Count; i++)
				{
					double fill=itemDataList[i-1].Current/(double)itemDataList[i-1].Max;
					fillSum+=fill;
				}
				float score=(float)fillSum/itemDataList.Count*40+60;
				int roundedScore=(int)Mathf.Round(score);
				currentPoint=roundedScore>100?100:roundedScore;

				if (tinyItem != null) {
					// A tiny dropped within 0.5 world units of buttonDone is discarded; anywhere
					// else it stays and plays its sound.
					float distanceToDone=Vector2.Distance(tinyItem.transform.position,buttonDone.transform.position);
					if(distanceToDone<=0.5f)
					{
						if(tinyList.Contains(tinyItem))
						{
							tinyList.Remove(tinyItem);
							Destroy(tinyItem);
						}



					}
					else
					{
						AudioManagerScript.getInstance().playTiny();
					}
				}
				tinyItem=null;

			}
			else{
				// A release at the exact press position is a tap: it closes the win object, or
				// opens the tapped item for painting.
				if(inputMouse.Equals(Input.mousePosition))
				{
					if(isWin)
					{
						isWin=false;
						Destroy(win);
					}
					else
					{
						Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
						RaycastHit hit;
						if (Physics.Raycast (ray, out hit)) {
							if(hit.collider.gameObject.tag.Equals("item"))
							{
								touchStart=Vector2.zero;
								moveToScale(hit.collider.gameObject);
							}
						}
						else
						{
							
						}
					}
				}
				else
				{
					touchStart=Vector2.zero;
					isHand=false;
				}
			}



		}
		if (isHand) {
			touchPoint=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Each frame the pointer is converted to the current region's texel space the same way
			// as at the press.
			if (currentCheckIndex != -1) {
				touchEnd = touchPoint - (itemDataList [currentCheckIndex].P3+v2CurrentItemPosMove);
				
				touchEnd *=100;
				touchEnd.y = Mathf.RoundToInt (touchEnd.y / itemDataList [currentCheckIndex].SCALE / gameObject.transform.localScale.x);
				touchEnd.x = Mathf.RoundToInt (touchEnd.x / itemDataList [currentCheckIndex].SCALE /gameObject.transform.localScale.x);

				// The first frame of a stroke only records the start point and starts the paint
				// sound.
				if(touchStart==Vector2.zero)
				{
					AudioManagerScript.getInstance().playPaint(true);
					touchStart=touchEnd;
					return;
				}
				else
				{
					// Painting the segment from the previous to the current point joins fast
					// movements into a continuous line.
					setColorHand (touchEnd, touchStart);
					touchStart=touchEnd;
				}
			} else {

			}
		}else if(isScroll)
		{
			setItemWithHand();
		}

		// A drag begins only on the first frame the pointer has left its press position, and the
		// object's start position is kept through moveCha.
		if (!isMove) {
			if(moveItem!=null)
			{
				if(!inputMouse.Equals(Input.mousePosition))
				{
					isMove=true;
					Vector3 v3=Camera.main.ScreenToWorldPoint( Input.mousePosition);
					moveCha=v3-moveItem.transform.position;
					moveV3= v3-moveCha;
					moveV3.z = moveItem.transform.position.z;
				}
			}
		}
		else
		{
			moveV3= Camera.main.ScreenToWorldPoint( Input.mousePosition)-moveCha;
			moveV3.z = moveItem.transform.position.z;

			// Example: with moveWidth (-2, 2) a target x of 3 is clamped to 2, and with moveHeight
			// (1, -1) a y of -4 becomes -1.
			if(moveV3.x<=moveWidth.x)
			{
				moveV3.x=moveWidth.x;
			}
			if(moveV3.x>=moveWidth.y)
			{
				moveV3.x=moveWidth.y;
			}
			if(moveV3.y<=moveHeight.y)
			{
				moveV3.y=moveHeight.y;
			}
			if(moveV3.y>=moveHeight.x)
			{
				moveV3.y=moveHeight.x;
			}

			moveItem.transform.position=moveV3;
		}

		if (!isMoveTinyItem) {
			if(tinyItem!=null)
			{
				if(!inputMouse.Equals(Input.mousePosition))
				{
					isMoveTinyItem=true;
					Vector3 v3=Camera.main.ScreenToWorldPoint( Input.mousePosition);
					moveCha=v3-tinyItem.transform.position;
					moveV3= v3-moveCha;
					moveV3.z = tinyItem.transform.position.z;


					// Dragging buttonDone spawns a tiny copy of its current sprite and drags that
					// instead; buttonDone then shows a new random tiny.
					if(tinyItem.name.Equals("buttonDone"))
					{
						AudioManagerScript.getInstance().playOMAButton();
						tinyItem=(GameObject)Instantiate(tinyInstantiate);
						tinyItem.GetComponent<tk2dSprite>().SetSprite(buttonDone.GetComponent<tk2dSprite>().CurrentSprite.name);
						tinyItem.transform.position=moveV3;
						tinyItem.transform.localScale=new Vector3(1,1,1);

						tinyList.Add(tinyItem);

						buttonDone.GetComponent<tk2dSprite>().SetSprite("tiny"+Random.Range(1,maxTinyNum+1));
					}
				}
			}
		}
		else
		{
			moveV3= Camera.main.ScreenToWorldPoint( Input.mousePosition)-moveCha;
			moveV3.z = tinyItem.transform.position.z;
			tinyItem.transform.position=moveV3;
		}
	}

	//设置当前的场景,有什么按键操作都会发给当前的场景处理
	void setCurrentGO()
	{
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	
	//有什么按键操作都会响应该函数
	void onKeyCode(KeyCode kc)
	{
		if (kc == KeyCode.Escape) {
			onButtonBack();
		}
	}
	
	public void playWin()
	{
		isCanMove=true;
	}
	
	/// <summary>
	/// Only children named item1 to item20 are looked up; the one numbered Exchange.itemNum is
	/// shown and opened, and the others are hidden.
	/// </summary>
	private void loadItem()
	{
		beenColorList=new List<int>();
		item=new List<GameObject>();
		Resources.UnloadUnusedAssets();

		for (int i=1; i<=20; i++) {
			Transform temp = transform.Find ("item" + i);
			if (temp != null) {
				if(i==Exchange.itemNum)
				{
					temp.gameObject.SetActive(true);
					moveToScale(temp.gameObject);
				}
				else
				{
					temp.gameObject.SetActive(false);
				}
			}
		}
	}
	
	private void setItemWithHand()
	{
		// Moves the current item by the mouse delta since mouseSave, at one world unit per 100
		// screen pixels.
		Vector2 v2Change=Input.mousePosition - mouseSave;
		Vector3 v3Change = new Vector3 (v2Change.x,v2Change.y, 0);
		v3Change /= 100;
		currentItem.transform.position += v3Change;
		mouseSave = (Vector2)Input.mousePosition;
	}

	/// <summary>
	/// Same brush as setColorHand, but applied to bgT2d inside a fixed 1152x768 area and without a
	/// region mask.
	/// </summary>
	private void setColorHandBG(Vector2 from, Vector2 to)
	{
		bool changed = false;
		float width = 18f;

		float distance = 0f;
		float reach = width + 1;
		int texHeight = 768;
		int texWidth = 1152;
		// The segment's bounding box is widened by the brush reach and clamped to the texture,
		// e.g. from (5,10) to (40,10) with reach 19 gives x 0..59 and y 0..29.
		int yMin = (int)Mathf.Clamp (Mathf.Min (from.y, to.y) - reach, 0, texHeight);
		int xMin = (int)Mathf.Clamp (Mathf.Min (from.x, to.x) - reach, 0, texWidth);
		int yMax = (int)Mathf.Clamp (Mathf.Max (from.y, to.y) + reach, 0, texHeight);
		int xMax = (int)Mathf.Clamp (Mathf.Max (from.x, to.x) + reach, 0, texWidth);
		
		int blockWidth = xMax - xMin;
		int blockHeight = yMax - yMin;
		float reachSquared = (width + 1) * (width + 1);
		Color[] pixels = bgT2d.GetPixels (xMin, yMin, blockWidth, blockHeight, 0);
		Vector2 blockOrigin = new Vector2 (xMin, yMin);
		for (int k = 0; k < blockHeight; k++) {
			for (int l = 0; l < blockWidth; l++) {
				Vector2 pixel = new Vector2 (l, k) + blockOrigin;
				Vector2 pixelCentre = pixel + new Vector2 (0.5f, 0.5f);
				Vector2 nearest = Mathfx.NearestPointStrict (from, to, pixelCentre);
				distance = Vector2.Distance(pixelCentre,nearest);
				float sqrDistance = (pixelCentre - nearest).sqrMagnitude;
				if (sqrDistance < reachSquared) {
					if (isEraser) {
						// Color.Lerp clamps t to 0..1, so after the factor of 100 any falloff of
						// 0.01 or more replaces the pixel fully.
						float weight = Mathfx.GaussFalloff(distance,width)*100;
						if (weight > 0f) {
							pixels [k * blockWidth + l] = Color.Lerp (pixels [k * blockWidth + l], Color.white, weight);
							changed = true;
						}
					} else {
						float weight = Mathfx.GaussFalloff(distance,width)*100;
						if (weight > 0f) {
							pixels [k * blockWidth + l] = Color.Lerp (pixels [k * blockWidth + l], currentColor, weight);
							changed = true;
						}
					}
				}
				
			}
		}
		if (changed) {
			bgT2d.SetPixels (xMin, yMin, blockWidth, blockHeight, pixels, 0);
			bgT2d.Apply ();
		}
		pixels = null;
	}

	private void setColorHand(Vector2 from,Vector2 to)
	{
		long newlyFilled=0;

		bool changed = false;
		// Touch points are divided by SCALE, so dividing the 18-texel radius by SCALE keeps the
		// brush the same size in world units; SCALE 2 gives a 9-texel radius.
		float width = 18f/itemDataList [currentCheckIndex].SCALE;

		float distance = 0f;
		float reach = width + 1;
		
		int texHeight = itemDataList [currentCheckIndex].CheckHeight;
		int texWidth = itemDataList [currentCheckIndex].CheckWidth;
		int yMin = (int)Mathf.Clamp (Mathf.Min (from.y, to.y) - reach, 0, texHeight);
		int xMin = (int)Mathf.Clamp (Mathf.Min (from.x, to.x) - reach, 0, texWidth);
		int yMax = (int)Mathf.Clamp (Mathf.Max (from.y, to.y) + reach, 0, texHeight);
		int xMax = (int)Mathf.Clamp (Mathf.Max (from.x, to.x) + reach, 0, texWidth);

		int blockWidth = xMax - xMin;
		int blockHeight = yMax - yMin;
		float reachSquared = (width + 1) * (width + 1);
		
		// Only the clamped window is read and written back, so the cost grows with stroke length
		// rather than texture size.
		Color[] pixels = itemDataList [currentCheckIndex].BaseDraw.GetPixels (xMin, yMin, blockWidth, blockHeight, 0);
		Vector2 blockOrigin = new Vector2 (xMin, yMin);
		for (int k = 0; k < blockHeight; k++) {
			for (int l = 0; l < blockWidth; l++) {
				Vector2 pixel = new Vector2 (l, k) + blockOrigin;
				Vector2 pixelCentre = pixel + new Vector2 (0.5f, 0.5f);
				Vector2 nearest = Mathfx.NearestPointStrict (from, to, pixelCentre);
				distance = Vector2.Distance(pixelCentre,nearest);
				float sqrDistance = (pixelCentre - nearest).sqrMagnitude;

				if (sqrDistance < reachSquared) {
					if (isEraser) {
						float weight = Mathfx.GaussFalloff(distance,width)*100;
						if (weight > 0f) {
							// Check and draw textures share size, so the window offsets yMin/xMin
							// map the window pixel back to the full check texture for the region
							// test.
							bool isMatch =itemDataList [currentCheckIndex].Check [(k+yMin)*itemDataList[currentCheckIndex].CheckWidth + l+xMin].Equals(currentCheckColor);

							if(isMatch)
							{
								pixels [k * blockWidth + l] = Color.Lerp (pixels [k * blockWidth + l], Color.white, weight);
								changed = true;
							}
							else
							{

							}
						}
						
					} else {
						float weight = Mathfx.GaussFalloff(distance,width)*100;
						if (weight > 0f) {
							// The region mask: paint lands only where the check texture shows
							// exactly the colour picked at the press, so strokes never leave the
							// touched region.
							bool isMatch =itemDataList [currentCheckIndex].Check [(k+yMin)*itemDataList[currentCheckIndex].CheckWidth + l+xMin].Equals(currentCheckColor);
							if(isMatch)
							{
								// Only pixels that are exactly white before this stroke count
								// toward the fill.
								if(!pixels [k * blockWidth + l].a.Equals(0f)&&pixels [k * blockWidth + l].Equals(Color.white))
								{
									newlyFilled++;
								}
								pixels [k * blockWidth + l] = Color.Lerp (pixels [k * blockWidth + l], currentColor, weight);
								changed = true;
							}
							else
							{

							}
						}
						
					}
				}
				
			}
		}
		// Apply uploads the edited pixels, and it is skipped when every pixel fell outside the
		// mask.
		if (changed) {
			itemDataList [currentCheckIndex].BaseDraw.SetPixels (xMin, yMin, blockWidth, blockHeight, pixels, 0);
			itemDataList [currentCheckIndex].BaseDraw.Apply ();
			isHaveColor=true;
			// Current grows by the newly filled count and is read against Max at release for the
			// score.
			itemDataList[currentCheckIndex].Current+=newlyFilled;
		}
		pixels = null;
	}
	
	private void moveToScale(GameObject target)
	{
		isHaveColor = false;
		currentItem = target.transform;
		currentItemPos = currentItem.position;
		currentItemRotation = currentItem.transform.eulerAngles;
		// The number after the first four characters of the name, e.g. "item7" gives 7.
		currentItemNum = int.Parse(currentItem.name.Substring (4,currentItem.name.Length-4));
		
		int childCount = currentItem.childCount;
		for (int i=1; i<=childCount; i++) {
			Transform line=currentItem.Find("line"+i.ToString());
			string name="";
			if(Application.platform==RuntimePlatform.Android)
			{
				name="file://" + Application.persistentDataPath + "/map1/"+Exchange.mapNum+"/item"+Exchange.itemNum.ToString()+"/"+i.ToString()+".png";
			}
			else if(Application.platform==RuntimePlatform.WindowsEditor)
			{
				name="file:///" + Application.persistentDataPath + "/map1/"+Exchange.mapNum+"/item"+Exchange.itemNum.ToString()+"/"+i.ToString()+".png";
			}
			else
			{
				name="file://" + Application.persistentDataPath + "/map1/"+Exchange.mapNum+"/item"+Exchange.itemNum.ToString()+"/"+i.ToString()+".png";
			}

			if(File.Exists(Application.persistentDataPath+"/map1/"+Exchange.mapNum+"/item"+Exchange.itemNum.ToString()+"/"+i.ToString()+".png"))
			{
				WWW www = new WWW (name);
				// Busy-waits on the main thread, so the frame blocks until the saved image has
				// loaded.
				while (!www.isDone)
				{}
				if (www.error != null)
				{
				}
				else
				{
					// The saved painting overwrites the draw sprite's texture, which setColorHand
					// later edits in place.
					www.LoadImageIntoTexture(line.Find("draw").GetComponent<SpriteRenderer>().sprite.texture);
				}
			}
			else
			{
			}
		}
		
		float currentScale = currentItem.transform.localScale.x;
		
		bgP3=bgPaint.transform.Find ("p3").transform.position;
		
		List<Color> allItemColorList=new List<Color>();
		for (int k=1; k<=childCount; k++) {
			GameObject spriteItem=currentItem.Find("line"+k.ToString()).gameObject;
			
			Texture2D texCheck=spriteItem.transform.Find("check").GetComponent<SpriteRenderer>().sprite.texture;
			
			Texture2D texDraw=spriteItem.transform.Find("draw").GetComponent<SpriteRenderer>().sprite.texture;
			
			// Each line's distinct ItemColor colours are merged into one list without duplicates
			// for the palette.
			Color[] itemColors=spriteItem.GetComponent<ItemColor>().getColor();
			Color[] itemColorsPNG=texCheck.GetPixels();
			int w=texCheck.width;
			int h=texCheck.height;
			Vector2 p3=spriteItem.transform.Find ("p3").transform.position;
			
			
			// The check pixels are read once here, so later hit tests and masks use this array,
			// not the texture.
			ItemData itemData=new ItemData(itemColorsPNG,p3,currentScale,w,h,texDraw);
			itemDataList.Add(itemData);
			
			for (int y = 1; y <= itemColors.Length; y++) {
				if(!allItemColorList.Contains(itemColors[y-1]))
				{
					allItemColorList.Add(itemColors[y-1]);
				}
			}
		}
		
		isScale = false;
		isPaint = true;
		
		
		// panel_down receives the merged palette through its onUp handler.
		panel_down.SendMessage ("onUp", allItemColorList);
		
	}
	
	private void onChangeColor(Color c)
	{
		currentColor = c;
	}

	private void onEraser()
	{
		AudioManagerScript.getInstance().playOMAButton ();
		// Turning the eraser on or off also leaves the normal view.
		if (isNormal) {
			buttonNormalAll.GetComponent<tk2dSprite>().SetSprite("ck_button_di2");
			isNormal = false;
			panel_down.SendMessage("onNormal",false);
			showNormal(false);
		} else {

		}
		if (isEraser) {
			isEraser = false;
			buttonEraser.transform.DOKill(true);
			panel_down.SendMessage("onEraser",false);
		} else {
			AudioManagerScript.getInstance().playEffect(6);
			isEraser = true;
			// The eraser button rocks between -10 and 10 degrees in an endless yoyo loop until it
			// is killed.
			buttonEraser.transform.localEulerAngles = new Vector3(0,0,-10);
			buttonEraser.transform.DORotate(new Vector3(0,0,10),0.7f).SetLoops(-1,LoopType.Yoyo);

			panel_down.SendMessage("onEraser",true);
		}
	}

	private void onNormal()
	{
		AudioManagerScript.getInstance().playOMAButton ();
		// The normal view and the eraser exclude each other; Update ignores touches while the
		// normal view is on.
		if (isEraser) {
			isEraser = false;
			buttonEraser.transform.DOKill(true);
		}
		if (isNormal) {
			buttonNormalAll.GetComponent<tk2dSprite>().SetSprite("ck_button_di2");
			isNormal = false;
			panel_down.SendMessage("onNormal",false);
			showNormal(false);
		} else {
			buttonNormalAll.GetComponent<tk2dSprite>().SetSprite("ck_button_di3");
			isNormal = true;
			panel_down.SendMessage("onNormal",true);
			showNormal(true);
		}

	}

	private void onNormalAll()
	{
		onNormal ();
	}
	private void onButtonBack()
	{
		AudioManagerScript.getInstance().playOMAButton ();

		ADControl.getInstance ().IsCanShowRest = false;
		ADControl.getInstance().IsShow=true;
		GameObject panelExit=(GameObject)Instantiate(panelExitInstantiate);
		// Any answer clears IsShow. Close destroys the panel, and quit saves the painting and
		// leaves for map2.
		panelExit.GetComponent<PanelExit> ().initDelegate ("fanhui", delegate(string paras) {
			ADControl.getInstance().IsShow=false;
			if (paras.Equals("close"))
			{
				ADControl.getInstance().IsCanShowRest = true;

				DestroyObject(panelExit);

			}
			else if(paras.Equals("quit"))
			{

				savePng();

				// Unsubscribing keeps the rest callback from reaching this component once the
				// scene is unloaded.
				ADControl.getInstance ().PanelRestShowCallBack -= onPanelRestShow;
				
				item=null;
				bgT2d=null;
				pixelsBG=null;
				Application.LoadLevel("map2");
			}
		});
	}

	private void onDone()
	{
		AudioManagerScript.getInstance().playOMAButton ();
		// The sprite is not changed while a tiny is being dragged.
		if(!isMoveTinyItem)
		{
			buttonDone.GetComponent<tk2dSprite>().SetSprite("tiny"+Random.Range(1,maxTinyNum+1));
		}
	}

	//上色完成，开始动作
	void allColor()
	{
		isCanMove = true;
	}

	//看法线
	private void showNormal(bool isShow)
	{
		// Swaps each line's draw sprite renderer for its normal mesh renderer, or back.
		for (int i = 1; i <= currentItem.childCount; i++) {
			Transform line=currentItem.Find("line"+i.ToString());
			line.Find("draw").GetComponent<SpriteRenderer>().enabled=!isShow;
			line.Find("normal").GetComponent<MeshRenderer>().enabled=isShow;
		}
	}
	
	//橡皮和看法线归位
	private void eraserAndnormalOFF()
	{
		buttonNormalAll.GetComponent<tk2dSprite>().SetSprite("ck_button_di2");
		isEraser = false;
		buttonEraser.transform.DOKill(true);
		isNormal = false;
		showNormal(false);
	}
	
	private void onChuoCallBack()
	{
		// Kills buttonDone's tween, moves it to the position derived from buttonLeft and destroys
		// every spawned tiny.
		buttonDone.transform.DOKill(false);
		Vector3 a=new Vector3(-buttonLeft.x+2,buttonLeft.y,0);
		buttonDone.transform.DOLocalMove(a,0.5f,false);
		if(tinyList.Count>0)
		{
			for (int i=1; i<=tinyList.Count; i++) {
				Destroy(tinyList[i-1]);
				tinyList[i-1]=null;
			}
		}
		tinyList.Clear ();

	}
	private void onBack()
	{
		if(isPaint)
		{
			AudioManagerScript.getInstance().playOMAButton ();
			// After painting, the score panel gets currentPoint with the screen locked; with no
			// paint yet it resets buttonDone and the tinies as onChuoCallBack does.
			if(isHaveColor)
			{				LockScreen.getInstance ().lockAll ();
				GameObject score=(GameObject)Instantiate(scoreInstantiate);
				score.SendMessage("init",currentPoint.ToString());

			}else
			{
				buttonDone.transform.DOKill(false);
				Vector3 a=new Vector3(-buttonLeft.x+2,buttonLeft.y,0);
				buttonDone.transform.DOLocalMove(a,0.5f,false);
				if(tinyList.Count>0)
				{
					for (int i=1; i<=tinyList.Count; i++) {
						Destroy(tinyList[i-1]);
						tinyList[i-1]=null;
					}
				}
				tinyList.Clear ();
			}
		}
		else{
			AudioManagerScript.getInstance().playOMAButton ();
			// Outside paint mode, back first closes the win object; only without one does it open
			// the exit dialog that leads to home, which does not save.
			if(isWin)
			{
				isWin=false;
				if(win!=null)
				{
					win.transform.DOKill(false);
					Destroy(win);
				}
			}
			else
			{

				ADControl.getInstance ().IsCanShowRest = false;
				ADControl.getInstance().IsShow=true;
				GameObject panelExit=(GameObject)Instantiate(panelExitInstantiate);
				panelExit.GetComponent<PanelExit> ().initDelegate ("fanhui", delegate(string paras) {
					ADControl.getInstance().IsShow=false;
					if (paras.Equals("close"))
					{
						ADControl.getInstance().IsCanShowRest = true;
						DestroyObject(panelExit);
					}
					else if(paras.Equals("quit"))
					{

						ADControl.getInstance ().PanelRestShowCallBack -= onPanelRestShow;

						item=null;
						bgT2d=null;
						pixelsBG=null;
						Application.LoadLevel("home");
					}
				});
			}
		}
	}

	private void savePng()
	{
		// Writes nothing unless setColorHand changed a texture since moveToScale. Line i+1's
		// texture goes to (i+1).png in the folder named after the item, where moveToScale reads it
		// back.
		if (isHaveColor) {
			string path=Application.persistentDataPath+"/map1/"+Exchange.mapNum+"/"+currentItem.name;
			Directory.CreateDirectory(path);
			for (int i=0; i<=itemDataList.Count-1; i++) {
				byte[] bytes=itemDataList[i].BaseDraw.EncodeToPNG();
				File.WriteAllBytes(path+"/"+(i+1).ToString()+".png",bytes);
			}
		}
		
	}
}
