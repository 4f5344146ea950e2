/*
 * Fills one race ticket from a race program: the auto-scaled race name, the course, the ground and
 * in/out type, and the distance in metres. A won G1 race gets the trophy texture at index, as long
 * as the array is long enough. A won race of another grade leaves the trophy sprite as it is. A
 * race that was not won gets the dark trophy plus a lock mask child, placed slightly in front at z
 * -0.4.
 */
using UnityEngine;
using _NetTask;

/// <summary>
/// 取得した成績情報を解析してチケットUIに展開
/// </summary>
public class DataCenterTicket : MonoBehaviour
{
	// 表示情報定数
	private const string LabelCourse = "【競馬場】";
	private const string LabelType = "【コース】";
	private const string LabelLength = "【距離】";

	/// <summary> レース名等フィールド定義 </summary>  
	public SpriteText name_, course_, type_, length_;
	/// <summary> 各タイトル制覇用トロフィー </summary>  
	public SimpleSprite trophy_;
	/// <summary> チケットマスク </summary>  
	public GameObject lockMaskPrefab_;

	// マジックナンバー
	private static readonly Vector3 Pos = new Vector3(0f, 0f, -0.4f);

	/// <summary> チケット展開メソッド </summary>  
	public void set(int index, DOCMParam.RaceProgram program,
		bool win, Texture2D[] trophyTextures, Texture2D trophyDark)
	{
		// レース名、競馬場、距離、芝ダートをset
		DOCMStringUtil.raceNameAutoScale(program.mRaceNameLong, name_.gameObject, 17);
		name_.Text = program.mRaceNameLong;
		course_.Text = string.Format("{0}{1}", LabelCourse, program.mCourseName);
		type_.Text = string.Format("{0}{1}{2}", LabelType,
				DOCMStringUtil.getGroundTypeStr(program.mGroundType, (int)program.mCourseID),
				DOCMStringUtil.getInOutTypeStr((DOCMParam.INOUT_TYPE)(byte)program.mInOutType));
		length_.Text = string.Format("{0}{1}m", LabelLength, program.mDistance.ToString());

		if (win)
		{
			// 競馬場順で付与
			if (program.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_G1)
			{
				// If index is outside trophyTextures, the trophy sprite keeps its current texture.
				if (index < trophyTextures.Length)
				{
					ObjectUtil.setTextureToSprite(trophy_, trophyTextures[index]);
				}
			}
		}
		else
		{
			// 未勝利時はトロフィーを黒く、マスクを生成する
			ObjectUtil.setTextureToSprite(trophy_, trophyDark);
			GameObject mask = GameObject.Instantiate(lockMaskPrefab_) as GameObject;
			mask.transform.parent = this.transform;
			mask.transform.localPosition = Pos;
		}
	}
}
