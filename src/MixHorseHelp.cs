/*
 * Runs a tap-through scripted dialogue inside the help panel. Awake opens it automatically the
 * first time, using a stored preference flag, and the help button reopens it later. Each tap seen
 * in Update advances help_count (the stage) and helpLoopCount (the step within that stage). The
 * activControll overloads choose which of the two conversation windows is visible and set its text
 * and portrait texture. After the last line, two more taps close the panel and put the stage code
 * back so the next opening starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class MixHorseHelp : MonoBehaviour {

	//ボタン
	public UIButton buttonHelp_;
	public GameObject version_;						//会話ウィンドウ1
	public GameObject version2_;					//会話ウィンドウ2
	public SpriteText versiontext_;					//会話テキスト
	public SpriteText versiontext2_;				//会話テキスト
	public UIButton	   buttonInvisibleHelp_;
	public GameObject help;
	
	//説明文用テクスチャ
	public Renderer ver1;
	public Renderer ver2;
	
	//説明文用背景
	public GameObject	category_selectbar_demo;
	
	/// <summary>
	/// HELPの進行コード
	/// </summary>
	private enum Help_Code
	{
		Help_Start,			//開始
		Help_01,
		Help_02,
		Help_03,
		Help_04,
		Help_05,
		Help_06,
		Help_07,
		Help_08,
		Help_09,
		Help_10,
		Help_11,
		Help_End,			//終了
		Help_Close,
		help_Restert,		//再開
		EvoHelp0101,
		EvoHelp0102,
		EvoHelp0103,
		EvoHelp0201,
		EvoHelp0202,
		EvoHelp0203,
		
		Max,
	
	}
	
	/// <summary>
	/// 説明の進行コード
	/// </summary>
	private Help_Code help_count = Help_Code.help_Restert;
	
	public GameObject mix_demo;
	private GameObject demoprefab;
	
	public GameObject mixdemo1;
	public GameObject mixdemo2_3_;
	public GameObject mixdemo4_5_;

	/// <summary>
	/// The dialogue indexes this list directly at positions 0 through 8, so it must hold at least
	/// nine textures by the time those steps run.
	/// </summary>
	public List<Texture> helpTextureList = new List<Texture>();
	
	public List<Texture> helpTexturebackground = new List<Texture>();
	/// <summary>
	/// Step counter within the current stage; every transition to a new stage resets it to 0.
	/// </summary>
	private int helpLoopCount;
	void Awake()
	{
		// The panel is hidden first because HelpStart only acts on an inactive panel; without this
		// the first-run opening below could be skipped.
		help.SetActive(false);
		
		// A stored value of 0 means the tutorial has not been shown yet; writing 1 afterwards
		// stops it from opening on its own again.
		if(GameStatic.getPrefInt(GameStatic.PrefKey.evo_help02, 0) == 0)
		{
			HelpStart();
			GameStatic.setPrefInt(GameStatic.PrefKey.evo_help02, 1);
		}
	}
	
	void Start () 
	{
		AudioDB audio = GameContext.instance.mAudioDB;
		AudioSource source = audio.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
		buttonHelp_.soundOnClick = source;
		
		buttonHelp_.SetValueChangedDelegate(OnClickHelp);
		helpLoopCount = 0;
	}
	
	

	
	void OnClickHelp (IUIObject obj)
	{
		HelpStart();
	}
	
	/// <summary>
	/// 説明本体
	/// </summary>
	void Update()
	{
		// Exactly one stage or step advances per tap, and only while the panel is open; taps while
		// it is hidden are ignored.
		if (OnTouchDown() && help.activeSelf)
		{
			switch(help_count)
			{
			// HelpStart has already shown the greeting, so the first tap only replaces its text
			// and moves to Help_01.
			case Help_Code.Help_Start:
				help_count = Help_Code.Help_01;
				versiontext_.Text = "よう素材を集めたの～\n少しはできる様じゃな";
				helpLoopCount=0;
				break;
			case Help_Code.Help_01:
				// Stages that have a single case move to the next stage on the first tap, and
				// helpLoopCount stays at 0.
				switch(helpLoopCount)
				{
				case 0:	
					activControll(1,"こんなん朝飯前や\nしかし、お前なにもんや？",helpTextureList[7]);
					help_count = Help_Code.Help_02;
					helpLoopCount=0;
					break;
				}
				break;
			case Help_Code.Help_02:
				switch(helpLoopCount)
				{
				case 0:
					activControll(0,"フォッフォッフォ\nでは、素材のセットのやり方を教えてしんぜよう",helpTextureList[0]);
					help_count = Help_Code.Help_03;
					helpLoopCount=0;
					break;
				}
				break;
			case Help_Code.Help_03:
				switch(helpLoopCount)
				{
				case 0:
					activControll(1,"！！\n（無視かい！）",helpTextureList[5]);
					help_count = Help_Code.Help_04;
					helpLoopCount=0;
					break;
				}
				break;
			// Takes seven taps (steps 0 through 6) that alternate explanation text with demo
			// objects. Steps 3 and 5 call activControll(99) to hide both windows while a demo is
			// shown. Each demo is switched off before the next one appears or before the stage
			// ends.
			case Help_Code.Help_04:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(0);
					versiontext_.Text = "まずは画面の情報はこうなっておる\n簡単じゃろ？";
					helpLoopCount++;
					break;
				case 1:	
					mixdemo1.SetActive(true);
					helpLoopCount++;
					break;
				case 2:	
					mixdemo1.SetActive(false);
					
					versiontext_.Text = "注意すべきは同じ素材（殿堂馬自身）の時かの";
					helpLoopCount++;
					break;
				case 3:
					activControll(99);
					mixdemo2_3_.SetActive(true);
					helpLoopCount++;
					break;
				case 4:
					activControll(0);
					versiontext_.Text = "共有となっている素材は\n父方で1つセットすると\n母方としてセットできる最大数が1つ減っていくのじゃ";
					helpLoopCount++;
					break;
				case 5:
					activControll(99);
					mixdemo2_3_.SetActive(false);
					mixdemo4_5_.SetActive(true);
					helpLoopCount++;
					break;
				case 6:
					mixdemo4_5_.SetActive(false);
					activControll(0);
					versiontext_.Text = "父方、母方の素材を全てをセットすると覚醒パワーが溜まり\nいよいよ覚醒じゃ";
					helpLoopCount =0;
					help_count = Help_Code.Help_05;
					break;
				}
				break;
			case Help_Code.Help_05:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(1,"ｺﾞｸﾘ…",helpTextureList[4]);
					versiontext2_.Text = "ｺﾞｸﾘ…";
					help_count = Help_Code.Help_06;
					helpLoopCount =0;
					break;
				}
				break;
			case Help_Code.Help_06:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(0);
					versiontext_.Text = "覚醒は基本的に\nレアリティが1段階上の親馬に\n生まれ変わる事ができるんじゃが";
					helpLoopCount++;
					break;
				case 1:	
					versiontext_.Text = "たまに大成功して\nレアリティが2段階上の親馬に\n化ける事もあるんじゃぞ";
					helpLoopCount++;
					break;
				case 2:
					versiontext_.Text = "しかも、成功が選ばれる度に\nそのレアリティ覚醒の\n大成功の確率がどんどん上がっていくんじゃ\nええの～";
					helpLoopCount++;
					break;
				case 3:
					versiontext_.Text = "ただし、一度でも大成功すると\nリセットされるから注意じゃぞ";
					helpLoopCount =0;
					help_count = Help_Code.Help_07;
					break;
				}
				break;
			case Help_Code.Help_07:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(1,"ほほぅ",helpTextureList[6]);
					helpLoopCount++;
					break;
				case 1:	
					versiontext2_.Text = "ん？？？\nって事はＳＬＥ+が覚醒すると\n何になるんや？";
					helpLoopCount =0;
					help_count = Help_Code.Help_08;
					break;
				}
				break;
			// Step 1 stays in window 0 but uses the three-argument overload so the portrait
			// texture changes along with the text.
			case Help_Code.Help_08:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(0);
					versiontext_.Text = "フォッフォッフォ！\nよいところに気が付いたの";
					helpLoopCount++;
					break;
				case 1:	
					activControll(0,"SLE覚醒とSLE+覚醒では\n大成功すると\nなんと!全盛期だった頃の\n強さを持った殿堂現役競争馬に\n覚醒するのじゃ！！",helpTextureList[1]);
					helpLoopCount =0;
					help_count = Help_Code.Help_09;
					break;
				}
				break;
			case Help_Code.Help_09:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(1,"なんとぉ！！",helpTextureList[8]);
					helpLoopCount++;
					break;
				case 1:	
					versiontext2_.Text = "んで、\nその殿堂現役競争馬ってのは何がいままでと違うんや？";
					helpLoopCount =0;
					help_count = Help_Code.Help_10;
					break;
				}
				break;
			case Help_Code.Help_10:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(0,"フォッフォッフォ！\n使ってみればスグわかるハズじゃ\n",helpTextureList[0]);
					helpLoopCount++;
					break;
				case 1:	
					versiontext_.Text = "では、さらばじゃ！";
					help_count = Help_Code.Help_11;
					helpLoopCount =0;
					break;
				}
				break;
			case Help_Code.Help_11:
				switch(helpLoopCount)
				{
				case 0:	
					activControll(1,"殿堂現役競争馬…\n一体何なんや？",helpTextureList[6]);
					helpLoopCount++;
					break;
				case 1:	
					versiontext2_.Text = "とりあえず、素材を集めて覚醒してみろって話やな！";
					help_count = Help_Code.Help_End;
					helpLoopCount =0;
					break;
				}
				break;
			// Help_End and Help_Close each take one tap; only the second hides the panel and
			// stores help_Restert.
			case Help_Code.Help_End:
				help_count = Help_Code.Help_Close;
				break;
			case Help_Code.Help_Close:
				help_count = Help_Code.help_Restert;
				help.SetActive(false);
				break;
				
			// Catches help_Restert and every code with no case of its own (the Evo codes and Max),
			// restarting at the greeting.
			default:
				help_count = Help_Code.Help_Start;
				activControll(0,"フォッフォッフォ！\nまた会ったのぅ",helpTextureList[0]);
				helpLoopCount=0;
				break;
			}
		}
	}
	/// <summary>
	/// タッチ、クリック判定
	/// </summary>
	/// <returns></returns>
	private bool OnTouchDown()
	{
		//タッチ操作
		if (0 < Input.touchCount)
		{
			// A touch counts only on the frame it begins, and only if a raycast from the main
			// camera hits this object's own collider, so the object needs a collider for touch
			// input to work.
			for (int i = 0;	i < Input.touchCount; i++)
			{
				//タッチ情報取得
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					// Rayを生成.
					Ray ray = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit = new RaycastHit();
			
					// Rayを投射して何かに命中したら.
					if (Physics.Raycast(ray, out hit))
					{
						//タッチ対象がこのオブジェクト
						if (hit.collider.gameObject == gameObject)
						{
							return true;
						}
					}
				}
	
			}
		}
		
		//====マウス操作
		if(Input.GetMouseButtonDown(0))
		{
			// A left mouse press counts anywhere on screen, with no raycast check like the one
			// applied to touches.
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// HELPを開始
	/// </summary>
	private void HelpStart()
	{
		// Does nothing if the panel is already open, so pressing help mid-dialogue does not
		// restart it.
		if (!help.activeSelf)
		{
			help.SetActive(true);
			activControll(0,"フォッフォッフォ！\nまた会ったのぅ",helpTextureList[0]);
			help_count = Help_Code.Help_Start;
			helpLoopCount = 0;
		}
	}
	
	//会話ウィンドウ
	void activControll(int count)
	{
		// A count of 1 shows the second window, 0 shows the first, and 99 hides both; any other
		// value changes nothing, and the texts are left as they are.
		if(count==1)
		{
			version_.SetActive(false);
			version2_.SetActive(true);
		}
		else if(count==0)
		{
			version_.SetActive(true);
			version2_.SetActive(false);
		}
		else if(count==99)
		{
			version_.SetActive(false);
			version2_.SetActive(false);
		}
	}
	
	//会話ウィンドウ
	void activControll(int count,string text)
	{
		// Uses the same 0/1 choice, but also writes the text into the visible window and clears
		// the hidden window's text; 99 does nothing here.
		if(count==1)
		{
			version_.SetActive(false);
			versiontext_.Text = string.Empty;
			version2_.SetActive(true);
			versiontext2_.Text = text;
		}
		else if(count==0)
		{
			version_.SetActive(true);
			versiontext_.Text = text;
			version2_.SetActive(false);
			versiontext2_.Text = string.Empty;
		}
	}
	//会話ウィンドウ
	void activControll(int count,string text,Texture tex)
	{
		// Works like the two-argument form and also sets the portrait texture on the material of
		// ver1 or ver2, whichever matches the window shown.
		if(count==1)
		{
			version_.SetActive(false);
			versiontext_.Text = string.Empty;
			version2_.SetActive(true);
			versiontext2_.Text = text;
			ver2.material.mainTexture = tex;
			
		}
		else if(count==0)
		{
			version_.SetActive(true);
			versiontext_.Text = text;
			ver1.material.mainTexture = tex;
			version2_.SetActive(false);
			versiontext2_.Text = string.Empty;
		}
	}
}
