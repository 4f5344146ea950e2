/*
 * Places a name label over each listed horse during a race and, for the first listed horse, a line
 * from its label down to the horse. callStart must run first. It reads the horse count and entry
 * list from PluginImport, finds the two scene cameras, sets and hides each label's text, and
 * creates the line mesh. On each call, callUpdate projects every listed horse to screen space,
 * re-ranks the horses by height periodically, and keeps the first horse's label inside a viewport
 * box, easing it there with a HomingVector. dispHorseName and its wrappers read the stored root
 * and base positions to place, scale and show the labels; the hide methods switch them off.
 */
using System;
using UnityEngine;

public class HorseNameAttr : MonoBehaviour
{
    //フリーカウント最大カウント
    private const int FREE_CNT_MAX = 20;

    //レート
    private float name_scale_sat = 1.5f;
    private float name_scale_farrate = 0.8f;
    /// <summary>
    /// Base homing rate handed to HomingVector.setRate together with homing_i. callUpdate
    /// multiplies it by several weights and clamps it to [0, 1] before each step.
    /// </summary>
    private float homing_s = 0.009f;
    private float homing_i = 0f;

    //Intelligent
    private float push_value = 10;
    /// <summary>
    /// moveScreenPos acts only when the horizontal gap is under 50 and the vertical gap is under 9,
    /// both in screen pixels.
    /// </summary>
    private float push_border_x = 50;
    private float push_border_y = 9;
    /// <summary>
    /// Pixels added to a label's screen y so the label sits above its anchor point. The gap between
    /// them is what the line spans.
    /// </summary>
    private float string_len = 40;
    /// <summary>
    /// isFrame tests only for NONE. Any other value of frame_mode counts as frame mode, and
    /// moveScreenPos switches on its raw value from 1 to 5.
    /// </summary>
    private enum FRAME_MODE {
        FRAME_MODE_NONE = 0,
        FRAME_MODE_INTELLIGENT = 1,
        FRAME_MODE_MAX
    }

    //Setting
    private int frame_mode = 3;
    /// <summary>
    /// The screen order is re-sorted on every 10th callUpdate, and also on any call where the
    /// camera switched.
    /// </summary>
    private int order_calc_cycle = 10;
    /// <summary>
    /// Homing multiplier applied when free_cnt is 0.
    /// </summary>
    private int homing_s_mul = 4;
    /// <summary>
    /// Cap on homing passes per callUpdate. It is multiplied by 10 on a camera switch.
    /// </summary>
    private int max_try = 10;
    /// <summary>
    /// callStart sets this to 1/640. dispHorseName uses it to turn distance times tan(fov) into a
    /// world scale.
    /// </summary>
    private float invScreenHeight = 1f;

    private bool isFrame() { return frame_mode != (int)FRAME_MODE.FRAME_MODE_NONE; }

    public static readonly Vector3 NameOffset = new Vector3(0, 34.0f, 0);

    /// <summary>
    /// State for one horse, indexed by its position in m_id_list rather than by entry id. root is
    /// the projected anchor point; base_pos is the label point after raising and homing.
    /// </summary>
    private class HNAData {
        public HomingVector homing_pos;
        public Vector3 root = new Vector3(0f, 0f, 0f);
        public Vector3 base_pos = new Vector3(0f, 0f, 0f);
        public float scale = 1f;
        /// <summary>
        /// callUpdate lowers this by one on each homing step, and it weights the homing rate.
        /// </summary>
        public int free_cnt = 0;
        /// <summary>
        /// callStart sets this to the list position plus one. clear leaves it unchanged.
        /// </summary>
        public int offset_=0;

        public bool is_visible = false;
        public bool is_disp_range = false;
        public bool is_view_port_limit = false;
        /// <summary>
        /// clear also builds a fresh HomingVector, so a new slot never shares homing state with
        /// another.
        /// </summary>
        public HNAData() { clear(); }
        public void clear() {
            homing_pos = new HomingVector();
            root = new Vector3(0, 0, 0);
            base_pos = new Vector3(0, 0, 0);
            scale = 1f;
            free_cnt = 0;
            is_visible = is_disp_range = is_view_port_limit = false;
        }
    }

    /// <summary>
    /// Fixed at 16 slots. callStart fills mHorseNum of them, so the horse count must not exceed 16.
    /// </summary>
    private HNAData[] m_data = new HNAData[16];
    private int m_cnt = 0;
    private PluginImport m_plugin_import = null;
    /// <summary>ソート用に使用する構造体</summary>
    private struct ScreenOrderWork
    {
        /// <summary>
        /// id is the list position and unum is copied from the race horse record. value holds the
        /// negated screen y, so an ascending sort puts the highest label first.
        /// </summary>
        public int id;
        public int unum;
        public float value;

        public void init() {
            id = 0;
            unum = 0;
            value = 0;
        }
    }

    /// <summary>
    /// Orders boxed ScreenOrderWork values by value in ascending order and returns 0 for ties. Any
    /// other object type fails the cast.
    /// </summary>
    public class SOWCompare : System.Collections.IComparer
    {
        public int Compare(System.Object x, System.Object y)
        {
            ScreenOrderWork a = (ScreenOrderWork)x;
            ScreenOrderWork b = (ScreenOrderWork)y;
            int ret = a.value < b.value ? -1 : 0;
            if (a.value > b.value)
            {
                ret = 1;
            }
            return ret;
        }
    }

    private Vector3 m_screen_center = new Vector3(0, 0, 0);
    private RaceSceneCamera m_race_scene_camera_comp = null;
    private Camera m_camera_comp = null;

    //Prefab
    public GameObject StringMeshPrefab_;

    /// <summary>
    /// These two arrays are indexed by entry id (tgt_id), unlike m_data, which is indexed by list
    /// position.
    /// </summary>
    private SpriteText[] m_horse_name_comp = new SpriteText[16];
    private DrawLineMesh[] m_string_mesh_comp = new DrawLineMesh[16];
    /// <summary>
    /// Each callUpdate that recomputes the order writes entries by list position, and the sort then
    /// rearranges the array in place.
    /// </summary>
    private ScreenOrderWork[] m_screen_order_work = new ScreenOrderWork[16];

    /// <summary>
    /// callUpdate sets this when the first horse's label is pulled in from a screen edge.
    /// dispHorseName then keeps drawing the line even when the anchor sits above the label.
    /// </summary>
    private bool m_iw_view_pos_x_correct = false;
    public bool GetIwViewPosXCorrect() { return m_iw_view_pos_x_correct; }

    private bool m_is_replay = false;
    /// <summary>
    /// 初期化パラメーター
    /// </summary>
    public struct InitParam
    {
        /// <summary>
        /// m_id_list maps list position to entry id, and m_num is the number of listed horses. init
        /// sets m_num to -1, so every loop bounded by m_num runs zero times.
        /// </summary>
        public int[] m_id_list;
        public int m_num;
        public void init()
        {
            m_id_list = new int[16];
            m_num = -1;
        }
    }

    private InitParam m_init_param = new InitParam();
    /// <summary>
    /// Must run before callUpdate or any display method. It caches PluginImport, both cameras and
    /// every label, line mesh and data slot.
    /// </summary>
    public void callStart(InitParam init_param, bool isReplay)
    {
        m_init_param = init_param;
        m_plugin_import = PluginImport.instance;

        m_is_replay = isReplay;

        m_cnt = 0;
        // Slots are built for all mHorseNum horses, while the later loops cover only the m_num
        // listed ones.
        for (int i = 0; i < m_plugin_import.mHorseNum; ++i) {
            m_data[i] = new HNAData();
            m_data[i].clear();
            m_data[i].homing_pos.setRate(homing_s, homing_i);

            ScreenOrderWork wk = new ScreenOrderWork();
            wk.init();
            m_screen_order_work[i] = (wk);
        }

        // 中心点
        m_screen_center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        // RaceSceneカメラのスクリプト
        m_race_scene_camera_comp = (GameObject.Find("RaceSceneCameraPrefab")).GetComponent<RaceSceneCamera>();
        // リプレイ用カメラ
        m_camera_comp = (GameObject.Find("RaceCameraCorePrefab")).GetComponent<Camera>();

        // Indexed by entry id. Only horses found by the search below get a value.
        GameObject[] horses_obj = new GameObject[16];

        HorseMove[] horse_moves = RaceBeforeSetting.instance.getHorseMoves();
        // Every horse object is activated before the lookup and before any label is created.
        foreach (HorseMove horse in horse_moves) {
            horse.gameObject.SetActive(true);
        }

        // A linear search matches each listed entry id against HorseMove.getEntryID.
        for (int i = 0; i < m_init_param.m_num; ++i) {
            int tgt_id = m_init_param.m_id_list[i];
            HorseMove target = null;
            foreach (HorseMove tmp in horse_moves)
            {
                if (tmp.getEntryID() != tgt_id) continue;

                horses_obj[tgt_id] = tmp.gameObject;
                target = tmp;
                break;
            }
            // An entry with no matching horse leaves its label slot null. dispHorseName and the
            // hide methods skip null slots.
            if (target == null) {
                continue;
            }
            if (target.HorseHeadName == null) {
                target.createHorseNameObj(false);
            }
            m_horse_name_comp[tgt_id] = target.HorseHeadName;
            // Stored as the list position plus one.
            m_data[i].offset_ = i + 1;

            DOCMINIT_CS_RESULT.Entry.Horse horse_entry = (m_plugin_import.GetRaceInitOut()
                                                          .entries[m_init_param.m_id_list[i]].horse);

            // Rival and user-rival horses get a one-character prefix in front of the short name.
            // All other horses show the short name alone.
            if (target.isRivalBool()) {
                m_horse_name_comp[tgt_id].Text = "あ" + horse_entry.name_s;
            }else if(target.isUserRivalBool()) {
                m_horse_name_comp[tgt_id].Text = "い" + horse_entry.name_s;
            } else {
                m_horse_name_comp[tgt_id].Text = (horse_entry.name_s);
            }
            // Labels start hidden until dispHorseName or dispHorseNames shows them.
            m_horse_name_comp[tgt_id].gameObject.SetActive(false);
        }

        // A fixed 640 is used rather than Screen.height, so the label scale does not depend on the
        // screen resolution.
        float screen_height = 1f / 640f;
        invScreenHeight = screen_height;

        // Only the first listed horse gets a line mesh, parented to its horse. It is created
        // outside replays, and in the next block for vs-data replays.
        if (0 < m_init_param.m_num && !isReplay)
        {
            const int id = 0;
            int tgt_id = m_init_param.m_id_list[id];
            GameObject obj = createHorseNameObject(horses_obj[tgt_id]);
            m_string_mesh_comp[tgt_id] = obj.GetComponent<DrawLineMesh>();
            m_string_mesh_comp[tgt_id].init(0.08f, m_camera_comp);
        }
        if (0 < m_init_param.m_num && GameContext.instance.isVsDataRaceReplay)
        {
            const int id = 0;
            int tgt_id = m_init_param.m_id_list[id];
            GameObject obj = createHorseNameObject(horses_obj[tgt_id]);
            m_string_mesh_comp[tgt_id] = obj.GetComponent<DrawLineMesh>();
            m_string_mesh_comp[tgt_id].init(0.08f, m_camera_comp);
        }
    }

    /// <summary>
    /// The prefab instance is parented under the horse, so it follows the horse's transform.
    /// </summary>
    private GameObject createHorseNameObject(GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(StringMeshPrefab_);
        obj.transform.parent = parent.transform;
        return obj;
    }

    /// <param name="dst">移動先</param>
    /// <param name="src">移動元</param>
    /// <param name="dst_id">移動先馬番</param>
    private bool moveScreenPos(ref Vector3 dst, Vector3 src, int dst_id)
    {
        // Returns true when dst was moved. Example for mode 3: with dst.y = 100 and src.y = 105,
        // the gaps are within the borders. dst.y drops by 10 - 5 = 5 to 95, which leaves the two
        // exactly push_value apart. Mode 2 moves dst a flat 10. Mode 4 pushes dst away from the
        // screen center. Mode 5 pushes along dst - src to a distance of push_value whatever their
        // order. Mode 1 leaves dst as it is.
        bool ret = false;
        float dist_y = dst.y - src.y;
        float dist_x = dst.x - src.x;

        bool isPush = true;
        isPush = isPush && Mathf.Abs(dist_x) < push_border_x;
        isPush = isPush && Mathf.Abs(dist_y) < push_border_y;

        if (isPush) {
            switch (frame_mode) {
            case 1:
                break;
            case 2:
                if (dst.y < src.y) {
                    dst.y -= push_value;
                    ret = true;
                }
                break;
            case 3:
                if (dst.y < src.y) {
                    dst.y -= push_value - (src.y - dst.y);
                    ret = true;
                }
                break;
            case 4:
                if (dst.y < src.y) {
                    dst = dst + (dst - m_screen_center).normalized * push_value;
                    ret = true;
                }
                break;
            case 5:
                dst = dst + (dst - src).normalized * (push_value - (dst - src).magnitude);
                ret = true;
                break;
            }
        }

        return ret;
    }
    /// <summary>
    /// Every listed horse gets its anchor, label point and scale. The sort, edge clamping and
    /// homing then run for list position 0 only.
    /// </summary>
    public void callUpdate()
    {
        // A camera mode of 0 or below counts as no mode. Like a camera switch, it forces a re-sort
        // and a homing reset.
        bool isModeNone = (int)m_race_scene_camera_comp.getMode() <= 0;
        bool isSwitch = m_race_scene_camera_comp.isSwitch(true);
        bool isSwitchCamera = isModeNone || isSwitch;
        // Example: with m_cnt = 20 and order_calc_cycle = 10, 20 % 10 == 0, so the order is
        // recomputed on this call.
        bool isCalcOrderMode = isSwitchCamera || (m_cnt % order_calc_cycle == 0);
        Vector3[] screen_pos_wk = new Vector3[m_plugin_import.mHorseNum];

        // カメラに対して座標をスクリーン座標に直す
        m_iw_view_pos_x_correct = false;
        for (int i = 0; i < m_init_param.m_num; ++i)
        {
            PluginImport.RaceProcOut.Horse hp = m_plugin_import.GetRaceHorse(m_init_param.m_id_list[i]);
            // The anchor is 33.8 world units above the horse in frame mode and 27 otherwise.
            float offset = isFrame() ? 33.8f : 27f;
            Vector3 pos_tgt = new Vector3(hp.x, hp.y, hp.z);
            Vector3 screen_pos = new Vector3(pos_tgt.x, pos_tgt.y + offset, pos_tgt.z);
            // This stays true, so is_disp_range is set true for every listed horse.
            bool is_view_port_limit_x = true;
            // ローカルスペースの頂点座標をウィンドウ座標へ変換する。
            screen_pos_wk[i] = screen_pos = m_camera_comp.WorldToScreenPoint(screen_pos);
            
            if (isFrame()) {
                // Only the label point is raised by string_len. root keeps the unraised point, so
                // the line has a gap to span.
                screen_pos_wk[i].y += string_len;
                if (isCalcOrderMode)
                {
                    m_screen_order_work[i].id = i;
                    m_screen_order_work[i].unum = hp.unum;
                    m_screen_order_work[i].value = -screen_pos_wk[i].y;
                }
            }

            float dist = (pos_tgt - m_camera_comp.transform.position).magnitude;

            m_data[i].is_disp_range = is_view_port_limit_x;
            m_data[i].scale = name_scale_sat;
            // Example: at a distance of 550, (550 - 200) / 700 = 0.5 and Lerp(1, 0.8, 0.5) = 0.9,
            // so scale = 1.5 × 0.9 = 1.35. At 200 or less the scale is 1.5; at 900 or more it is
            // 1.2.
            m_data[i].scale *= Mathf.Lerp(1f, name_scale_farrate, Mathf.Clamp01((dist - 200f) / 700f));
            m_data[i].root = screen_pos;
            m_data[i].base_pos = screen_pos_wk[i];
        }

        if (isFrame())
        {
            if (isCalcOrderMode)
            {
                ScreenOrderWork[] data = m_screen_order_work;
                System.Collections.IComparer swc = new SOWCompare();
                System.Array.Sort(data, swc);
            }

            //画面端の位置調整に使うタイム情報を取ってくる。
            PluginImport.RaceProcOut.Horse hp_first = m_plugin_import.GetRaceHorse(m_plugin_import.mHorseNum);
            PluginImport.RaceProcOut.Horse hp_second = m_plugin_import.GetRaceHorse(m_plugin_import.mHorseNum + 5);
            DOCMParam.ROUND_TYPE round_type = (DOCMParam.ROUND_TYPE)m_plugin_import.GetRaceInitOut().roundType;
            // Edge clamping and homing apply only to the first listed horse.
            const int i = 0;
            {
                PluginImport.RaceProcOut.Horse hp = m_plugin_import.GetRaceHorse(m_init_param.m_id_list[i]);
                //最初にスクリーン座標をワールド座標に変換して、さらにその座標をスクリーンビューポート座標に変換する。
                Vector3 screenToWorldPoint = m_camera_comp.ScreenToWorldPoint(screen_pos_wk[i]);
                Vector3 worldToViewportPoint = m_camera_comp.WorldToViewportPoint(screenToWorldPoint);

                {
                    float wk_x = worldToViewportPoint.x;
                    float wk_y = worldToViewportPoint.y;

                    // When x is near an edge and the point is behind the camera, the side is
                    // picked instead of trusted. Closer to the first reference rem_dis means x =
                    // 0.95 on a right-hand course and 0.1 otherwise; closer to the second mirrors
                    // this.
                    if(worldToViewportPoint.x <= 0.1f || 0.95f <= worldToViewportPoint.x) {
                        if (worldToViewportPoint.z < 0)
                        {
                            float dist_from_n1 = Mathf.Abs(hp_first.rem_dis - hp.rem_dis);
                            float dist_from_n2 = Mathf.Abs(hp.rem_dis - hp_second.rem_dis);
                            if (dist_from_n1 < dist_from_n2)
                            {
                                if (round_type == DOCMParam.ROUND_TYPE.ROUND_TYPE_RIGHT)
                                {
                                    worldToViewportPoint.x = 0.95f;
                                }
                                else
                                {
                                    worldToViewportPoint.x = 0.1f;
                                }
                            }
                            else
                            {
                                if (round_type == DOCMParam.ROUND_TYPE.ROUND_TYPE_RIGHT)
                                {
                                    worldToViewportPoint.x = 0.1f;
                                }
                                else
                                {
                                    worldToViewportPoint.x = 0.95f;
                                }
                            }
                        }
                    }
                    // An x at or below 0.1 becomes 0.15, and an x at or above 0.95 becomes 0.85.
                    // Either case sets the edge flag. Example: viewport x 0.05 gives wk_x 0.15.
                    if (worldToViewportPoint.x <= 0.1f) {
                        wk_x = 0.15f;
                        m_iw_view_pos_x_correct = true;
                    }
                    else if (0.95f <= worldToViewportPoint.x) {
                        wk_x = 0.85f;
                        m_iw_view_pos_x_correct = true;
                    }

                    // y is kept within [0.4, 0.8] of the viewport height.
                    if (worldToViewportPoint.y <= 0.4f) {
                        wk_y = 0.4f;
                    } else if (0.8f <= worldToViewportPoint.y) {
                        wk_y = 0.8f;
                    }
                    // The clamped viewport point is rebuilt 50 units in front of the camera and
                    // projected back to screen space, so the homing target has that depth.
                    Vector3 viewportToWorldPoint = m_camera_comp.ViewportToWorldPoint(new Vector3(wk_x, wk_y, 50));
                    screen_pos_wk[i] = m_camera_comp.WorldToScreenPoint(viewportToWorldPoint);
                    m_data[i].is_view_port_limit = true;
                }

                // A camera switch snaps the homing state to the new target instead of easing
                // across the cut.
                if (isSwitchCamera)
                {
                    m_data[i].homing_pos.reset(screen_pos_wk[i]);
                }
            }
            
            // 座標を次の目標へ向けて移動させる
            // ホーミング処理
            if(!isModeNone) {
                int count = 0;
                int try_mv_max = max_try;
                //切り替えの瞬間だけ回数を増やしてみる
                if (isSwitchCamera) {
                    // On a switch, the pass cap rises from 10 to 100.
                    try_mv_max *= 10;
                }

                // The loop ends once count passes try_mv_max or a pass leaves moveCount at 0.
                while (true)
                {
                    int moveCount = 0;

                    {
                        int dst_id = i;
                        float homing_mul = homing_s;
                        // In goal-in and stay modes, the rate follows the line through (rem_dis
                        // 100, base) and (0, base × 8).
                        if(m_race_scene_camera_comp.getMode() == RaceSceneCamera.MODE.MODE_GOALIN || m_race_scene_camera_comp.getMode() == RaceSceneCamera.MODE.MODE_STAY) {
                            PluginImport.RaceProcOut.Horse hp = m_plugin_import.GetRaceHorse(m_init_param.m_id_list[i]);
                            homing_mul =RaceUtil.getPointFromLinearP(hp.rem_dis, new Vector2(100, homing_mul), new Vector2(0, homing_mul*8), true);
                        }
                        // In corner modes, twice the current rate is passed to limitMinFloat as
                        // its floor.
                        if (m_race_scene_camera_comp.getMode() == RaceSceneCamera.MODE.MODE_CORNER2 || m_race_scene_camera_comp.getMode() == RaceSceneCamera.MODE.MODE_CORNER3)
                        {
                            RaceUtil.limitMinFloat(ref homing_mul, homing_mul*2);
                        }

                        // The horizontal gap between the current and target positions weights the
                        // rate along the line through (0, 1) and (200, 6).
                        float dist_x = Mathf.Abs((m_data[dst_id].homing_pos.getData().now - m_data[dst_id].homing_pos.getData().tgt).x);
                        float w = RaceUtil.getPointFromLinearP(dist_x, new Vector2(0, 1), new Vector2(200, 6), true);
                        homing_mul *= w; 
                        float w2 = RaceUtil.getPointFromLinearP(m_data[dst_id].free_cnt, new Vector2(0, homing_s_mul), new Vector2(FREE_CNT_MAX, 1), true);
                        homing_mul = homing_mul * w2;

                        // The combined rate is clamped to [0, 1] before it goes to HomingVector.
                        RaceUtil.limitMinMaxFloat(ref homing_mul, 0, 1);
                        m_data[dst_id].homing_pos.setRate(homing_mul, homing_i);
                        // One homing step toward the clamped target. Its result becomes the label
                        // point that dispHorseName reads.
                        m_data[dst_id].homing_pos.proc(screen_pos_wk[dst_id]);
                        m_data[dst_id].base_pos = m_data[dst_id].homing_pos.getData().now;
                        m_data[dst_id].free_cnt--;
                    }

                    if (count++ > try_mv_max || moveCount == 0) {
                        break;
                    }
                }
            }
        }
        // Counts calls for the re-sort cycle.
        ++m_cnt;
    }

    /// <summary>
    /// Hides the label and disables any line mesh of every listed horse that has a label.
    /// </summary>
    public void hideHorseName()
    {
        for (int i = 0; i < m_init_param.m_num; ++i) {
            int tgt_id = m_init_param.m_id_list[i];
            if (null != m_horse_name_comp[tgt_id]) {
                m_horse_name_comp[tgt_id].gameObject.SetActive(false);

                if (m_string_mesh_comp[tgt_id]) {
                    m_string_mesh_comp[tgt_id].setEnabled(false);
                }
            }
        }
    }

    /// <summary>
    /// Same as hideHorseName, but only for the first listed horse.
    /// </summary>
    public void hidePlayerHorseName()
    {
        const int id = 0;
        int tgt_id = m_init_param.m_id_list[id];
        if (null != m_horse_name_comp[tgt_id]) {
            m_horse_name_comp[tgt_id].gameObject.SetActive(false);

            if (m_string_mesh_comp[tgt_id]) {
                m_string_mesh_comp[tgt_id].setEnabled(false);
            }
        }
    }

    public void dispPlayerHorseName()
    {
        const int id = 0;
        dispHorseName(id);
    }

    public void dispHorseNames()
    {
        for (int i = 0; i < m_init_param.m_num; ++i) {
            dispHorseName(i);
        }
    }

    /// <summary>
    /// id is a list position. m_data is read by id, while the label and mesh are read by the entry
    /// id looked up from it.
    /// </summary>
    private void dispHorseName(int id)
    {
        int tgt_id = m_init_param.m_id_list[id];
        SpriteText sprite_text = m_horse_name_comp[tgt_id];
        
        if(null == sprite_text) {
            return;
        }

        bool is_view_port_limit_x = m_data[id].is_disp_range;
        // This reduces to is_disp_range, which callUpdate sets.
        bool is_disp = true && is_view_port_limit_x;

        sprite_text.gameObject.SetActive(is_disp);

        DrawLineMesh string_mesh = m_string_mesh_comp[tgt_id];
        // In replays, labels are only turned toward the camera and scaled, and no line is
        // positioned.
        if (m_is_replay) {
            if (isFrame() && is_disp)
            {
                DOCMINIT_CS_RESULT.Entry.Horse horse_entry = (m_plugin_import.GetRaceInitOut()
                                                              .entries[tgt_id].horse);
                Vector3 pos_root = m_data[id].root;
                Vector3 pos_base = m_data[id].base_pos;
                float name_len = horse_entry.name_s.Length;
                

                sprite_text.transform.rotation = m_camera_comp.transform.localRotation;
                {
                    float dist = (sprite_text.transform.position - m_camera_comp.transform.position).magnitude;
                    float radf = Mathf.Tan(m_camera_comp.fieldOfView * Mathf.Deg2Rad);
                    // Example: at a distance of 100 with fov 30°, tan(30°) ≈ 0.577, so 100 × 0.577
                    // / 640 ≈ 0.090, and × 0.7 ≈ 0.063.
                    float scale = (dist * radf * invScreenHeight);
                    scale *= 0.7f;
                    sprite_text.transform.localScale = new Vector3(scale, scale, scale);
                }
            }
            else {
                if (string_mesh)
                {
                    string_mesh.setEnabled(false);
                }
            }
        } else {
            if (isFrame() && is_disp) {
                DOCMINIT_CS_RESULT.Entry.Horse horse_entry = (m_plugin_import.GetRaceInitOut()
                                                              .entries[tgt_id].horse);
                Vector3 pos_root = m_data[id].root;
                Vector3 pos_base = m_data[id].base_pos;
                float name_len = horse_entry.name_s.Length;
                
                // Labels of other horses are only turned and scaled in place, and the method
                // returns before any line work.
                if (tgt_id != m_init_param.m_id_list[0])
                {
                    sprite_text.transform.rotation = m_camera_comp.transform.localRotation;
                    {
                        float dist = (sprite_text.transform.position - m_camera_comp.transform.position).magnitude;
                        float radf = Mathf.Tan(m_camera_comp.fieldOfView * Mathf.Deg2Rad);
                        float scale = (dist * radf * invScreenHeight);
                            scale *= 0.7f;
                            sprite_text.transform.localScale = new Vector3(scale, scale, scale);
                    }
                    return;
                } else {
                    // For the first horse, tx comes from |dx| on the line through (-0.8·len, -0.9)
                    // and (0.8·len, 0.9). It blends base x toward pos_end_x, a point half the name
                    // length away on the side facing root.
                    float dx = pos_base.x - pos_root.x;
                    float adx = Mathf.Abs(dx);
                    float tx = RaceUtil.getPointFromLinearP(adx, new Vector2(-name_len * 0.8f, -0.9f), new Vector2(name_len * 0.8f, 0.9f), true);
                    float pos_end_x = dx<0.0f ? pos_base.x + name_len / 2f : pos_base.x - name_len/2f;
                    pos_base.x = RaceUtil.combineFloat(pos_base.x, pos_end_x, tx, false);
                }
                Vector3 end_pos = new Vector3(pos_root.x, pos_root.y, pos_root.z);
                Vector3 begin_pos = new Vector3(pos_base.x, pos_base.y, pos_base.z);
                bool is_draw_line = true;
                // When the anchor is at or above the label on screen and no edge correction
                // applied, the label drops to the anchor's height and no line is drawn.
                if (end_pos.y >= begin_pos.y && !m_iw_view_pos_x_correct) {
                    begin_pos.y = end_pos.y;
                    is_draw_line = false;
                }

                // ScreenToWorldPoint uses each point's z as its depth, so both points return to
                // the depths they were projected at.
                Vector3 begin_pos_point = m_camera_comp.ScreenToWorldPoint(begin_pos);
                Vector3 end_pos_point = m_camera_comp.ScreenToWorldPoint(end_pos);
                Vector3 wk_vec3 = sprite_text.transform.forward;
                wk_vec3 *= -1;

                sprite_text.transform.localRotation = m_camera_comp.transform.localRotation;
                // The label sits half a world unit above the line's top end. Unlike the other
                // scale paths, its scale has no 0.7 factor.
                sprite_text.transform.position = new Vector3(begin_pos_point.x, begin_pos_point.y + 0.5f, begin_pos_point.z);
                {
                    Vector3 pos = sprite_text.transform.position;
                    float dist = (pos - m_camera_comp.transform.position).magnitude;
                    float radf = Mathf.Tan(m_camera_comp.fieldOfView * Mathf.Deg2Rad);
                    float scale = (dist * radf * invScreenHeight);
                    sprite_text.transform.localScale = new Vector3(scale, scale, scale);
                }

                if (is_draw_line)
                {
                    // A missing mesh logs the list position instead of drawing.
                    if(string_mesh == null )
                    {
                        Debug.LogError(id);
                    }
                    else
                    {
                        string_mesh.setEnabled(true);
                        string_mesh.setLinePos(begin_pos_point, end_pos_point);
                        string_mesh.drawLineMesh();
                    }

                }
                else {
                    string_mesh.setEnabled(false);
                }
            } else {
                if (string_mesh) {
                    string_mesh.setEnabled(false);
                }
            }
        }
    }
}
