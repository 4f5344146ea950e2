/*
 * Gives each coat a numeric ID and looks up its display string by position. The ID enum numbers
 * its members from 0 upward in declaration order, and get casts that number to int and uses it as
 * an index into the Text array. The two lists stay in step only through their order, so the Nth
 * enum member and the Nth array entry must describe the same coat. The static array is built once,
 * before the class is first used. Nothing here checks that an ID is in range; that is left to the
 * caller.
 */
namespace tormerex
{
    /// <summary>
    /// Holds only static members, so callers use HorseStatus.get and HorseStatus.Text directly, and
    /// an instance carries nothing extra.
    /// </summary>
    public class HorseStatus
    {
        /// <summary>
        /// No member sets an explicit value, so each one takes its position: CHESTNUT1 is 0,
        /// CAPPUCCHINO is 83 and DUMMY255 is 255. Inserting, removing or reordering a member
        /// renumbers every member after it. That changes any ID already kept as a number and shifts
        /// which Text entry get returns for it. Replacing a member in place leaves every other
        /// value unchanged.
        /// </summary>
        public enum ID
        {
            /// <summary>
            /// Each trailing comment gives the member's value and its text. Numbered variants such
            /// as CHESTNUT1 and CHESTNUT2 are separate IDs (0 and 1) that get turns into the same
            /// string, so the text alone can't tell them apart or map back to one ID.
            /// </summary>
            CHESTNUT1,              // 0:栗毛
            CHESTNUT2,              // 1:栗毛
            DARKCHESTNUT,           // 2:栃栗毛
            BAY1,                   // 3:鹿毛
            BAY2,                   // 4:鹿毛
            BAY3,                   // 5:鹿毛
            DARKBAY1,               // 6:黒鹿毛
            DARKBAY2,               // 7:黒鹿毛
            BROWN,                  // 8:青鹿毛
            BLACK,                  // 9:青毛
            GREY1,                  // 10:芦毛
            GREY2,                  // 11:芦毛
            GREY3,                  // 12:芦毛
            GREY4,                  // 13:芦毛
            /// <summary>
            /// GREYSP, at 14, has its own text, unlike GREY1 to GREY4 (10 to 13), which all share
            /// one string.
            /// </summary>
            GREYSP,                 // 14:特殊芦毛
            KASU,                   // 15:粕毛
            WHITE,                  // 16:白毛
            BRONZE,                 // 17:ブロンズ
            WHITE_BLACK,            // 18:白黒
            BLACK_WHITE,            // 19:黒白
            KAWARA,                 // 20:黒白斑毛
            GOLD,                   // 21:パロミノ
            ALPERSA,                // 22:ダルメシアン
            SPOTS,                  // 23:茶白斑毛
            DONKEY,                 // 24:ロバ
            DOBERMAN,               // 25:ドーベルマン
            AILURINAE,              // 26:パンダ
            ZEBRA,                  // 27:シマウマ
            OKAPIA,                 // 28:オカピ
            GIRAFFE,                // 29:マサイキリン
            TIGER,                  // 30:トラ
            PANTHER,                // 31:ヒョウ
            WTIGER,                 // 32:ホワイトタイガー
            WPANTHER,               // 33:ユキヒョウ
            APPALOOSA,              // 34:アパルーサ
            GURYURA,                // 35:グリュラ
            SILVERBLACK,            // 36:シルバーブラック
            /// <summary>
            /// The digit in a name doesn't set the value: CHESTNUT3 is 37, far from CHESTNUT1 and
            /// CHESTNUT2 at 0 and 1, because only position counts.
            /// </summary>
            CHESTNUT3,              // 37:尾花栗毛
            GOLD2,                  // 38:連銭パロミノ
            CHESTNUTKASU,           // 39:栗粕毛
            CHESTNUTBLUE,           // 40:青粕毛
            FJORD,                  // 41:フィヨルド
            PERCHERON,              // 42:ペルシュロン
            ROCKY,                  // 43:ロッキーマウンテンホース
            CLEVELAND,              // 44:クリーブランドベイ
            /// <summary>
            /// GREY6 is 45 by position. No GREY5 member exists, and the digit plays no part in
            /// numbering.
            /// </summary>
            GREY6,                  // 45:連銭芦毛
            PANGARE,                // 46:パンガレ
            BRINDLE,                // 47:ブリンドル
            EXMOOR,                 // 48:エクスムア
            CHAMPAGNE,              // 49:シャンパーニュ
            DARKBROWNSPOTS,         // 50:黒茶斑毛
            BLACKGOLD,              // 51:黒金
            DARKCURLY,              // 52:ダークカーリー
            BLIGHTCURLY,            // 53:ブライトカーリー
            ICELAND,                // 54:アイスランドホース
            SABINO,                 // 55:サビーノ
            TRICOLOR,               // 56:三毛
            SHEEP,                  // 57:羊
            SOMALI,                 // 58:ソマリノロバ
            BAMBI,                  // 59:バンビ
            REDPANDA,               // 60:レッサーパンダ
            SKUNK,                  // 61:スカンク
            POINTER,                // 62:ポインター
            STRIPEDAPPLE,           // 63:シマブチ
            FIREZEBRA,              // 64:ファイアゼブラ
            KIRIN,                  // 65:麒麟
            SUZAKU,                 // 66:朱雀
            GENBU,                  // 67:玄武
            SEIRYU,                 // 68:青龍
            BYAKKO,                 // 69:白虎
            KINKO,                  // 70:金虎
            AMETHYST,               // 71:アメジスト
            BLUEPANTHER,            // 72:青豹
            PEBBLE,                 // 73:ぺブル
            KUROKO,                 // 74:黒虎
            ALBINOZEBRA,            // 75:アルビノゼブラ
            AMESHORT,               // 76:アメショー
            METAL,                  // 77:メタル
            ZORSE,                  // 78:ゾース
            NOKOTA,                 // 79:Nokota
            NEGAPANDA,              // 80:ネガパンダ
            BLACKKIRIN,             // 81:黒麒麟
            CHOCOMARBLE,            // 82:チョコマーブル
            /// <summary>
            /// CAPPUCCHINO, at 83, is the last member with a descriptive name. Text[83] holds the
            /// string given in its trailing comment.
            /// </summary>
            CAPPUCCHINO,            // 83:カプチーノ
            /// <summary>
            /// From here on, each member's name carries only its number. get still returns whatever
            /// string sits at that index in Text, so DUMMY84 yields the string at index 84. The
            /// generated "未設定" strings only begin at index 185.
            /// </summary>
            DUMMY84, DUMMY85, DUMMY86, DUMMY87,
            DUMMY88, DUMMY89, DUMMY90, DUMMY91,
            DUMMY92, DUMMY93, DUMMY94, DUMMY95,
            DUMMY96, DUMMY97, DUMMY98, DUMMY99,
            DUMMY100, DUMMY101, DUMMY102, DUMMY103,
            DUMMY104, DUMMY105, DUMMY106, DUMMY107,
            DUMMY108, DUMMY109, DUMMY110, DUMMY111,
            DUMMY112, DUMMY113, DUMMY114, DUMMY115,
            DUMMY116, DUMMY117, DUMMY118, DUMMY119,
            DUMMY120, DUMMY121, DUMMY122, DUMMY123,
            DUMMY124, DUMMY125, DUMMY126, DUMMY127,
            DUMMY128, DUMMY129, DUMMY130, DUMMY131,
            DUMMY132, DUMMY133, DUMMY134, DUMMY135,
            DUMMY136, DUMMY137, DUMMY138, DUMMY139,
            DUMMY140, DUMMY141, DUMMY142, DUMMY143,
            DUMMY144, DUMMY145, DUMMY146, DUMMY147,
            DUMMY148, DUMMY149, DUMMY150, DUMMY151,
            DUMMY152, DUMMY153, DUMMY154, DUMMY155,
            DUMMY156, DUMMY157, DUMMY158, DUMMY159,
            DUMMY160, DUMMY161, DUMMY162, DUMMY163,
            DUMMY164, DUMMY165, DUMMY166, DUMMY167,
            DUMMY168, DUMMY169, DUMMY170, DUMMY171,
            DUMMY172, DUMMY173, DUMMY174, DUMMY175,
            DUMMY176, DUMMY177, DUMMY178, DUMMY179,
            DUMMY180, DUMMY181, DUMMY182, DUMMY183,
            DUMMY184, DUMMY185, DUMMY186, DUMMY187,
            DUMMY188, DUMMY189, DUMMY190, DUMMY191,
            DUMMY192, DUMMY193, DUMMY194, DUMMY195,
            DUMMY196, DUMMY197, DUMMY198, DUMMY199,
            DUMMY200, DUMMY201, DUMMY202, DUMMY203,
            DUMMY204, DUMMY205, DUMMY206, DUMMY207,
            DUMMY208, DUMMY209, DUMMY210, DUMMY211,
            DUMMY212, DUMMY213, DUMMY214, DUMMY215,
            DUMMY216, DUMMY217, DUMMY218, DUMMY219,
            DUMMY220, DUMMY221, DUMMY222, DUMMY223,
            DUMMY224, DUMMY225, DUMMY226, DUMMY227,
            DUMMY228, DUMMY229, DUMMY230, DUMMY231,
            DUMMY232, DUMMY233, DUMMY234, DUMMY235,
            DUMMY236, DUMMY237, DUMMY238, DUMMY239,
            DUMMY240, DUMMY241, DUMMY242, DUMMY243,
            DUMMY244, DUMMY245, DUMMY246, DUMMY247,
            DUMMY248, DUMMY249, DUMMY250, DUMMY251,
            /// <summary>
            /// DUMMY255 closes the enum at 255, giving 256 members with values 0 to 255. That
            /// matches the 256 entries of Text one for one.
            /// </summary>
            DUMMY252, DUMMY253, DUMMY254, DUMMY255,

        };

        /// <summary>
        /// Indexed by (int)ID, so entry N is the text for the member whose value is N, and the
        /// array has exactly 256 entries, one per member. The number comment on each entry is only
        /// for reading; the compiler uses position alone, so a missing or extra entry shifts every
        /// entry after it. readonly fixes only the array reference, so any code can still assign
        /// Text[i], and that change shows in every later get call. Strings repeat (0 and 1, 3 to 5,
        /// 10 to 13, also 101 and 166), so a string can't be mapped back to a single ID.
        /// </summary>
        public static readonly string[] Text = 
        {
            "栗毛",             // 0
            "栗毛",             // 1
            "栃栗毛",           // 2
            "鹿毛",             // 3
            "鹿毛",             // 4
            "鹿毛",             // 5
            "黒鹿毛",           // 6
            "黒鹿毛",           // 7
            "青鹿毛",           // 8
            "青毛",             // 9
            "芦毛",             // 10
            "芦毛",             // 11
            "芦毛",             // 12
            "芦毛",             // 13
            "特殊芦毛",         // 14
            "粕毛",             // 15
            "白毛",             // 16
            "ブロンズ",         // 17
            "白黒",             // 18
            "黒白",             // 19
            "黒白斑毛",         // 20
            "パロミノ",         // 21
            "ダルメシアン",     // 22
            "茶白斑毛",         // 23
            "ロバ",             // 24
            "ドーベルマン",     // 25
            "パンダ",           // 26
            "シマウマ",         // 27
            "オカピ",           // 28
            "マサイキリン",     // 29
            "トラ",             // 30
            "ヒョウ",           // 31
            "ホワイトタイガー", // 32
            "ユキヒョウ",       // 33
            "アパルーサ",	    // 34
            "グリュラ",         // 35
            "シルバーブラック", // 36
            "尾花栗毛",         // 37
            "連銭パロミノ",     // 38
            "栗粕毛",           // 39
            "青粕毛",           // 40
            "フィヨルド",       // 41
            "ペルシュロン",     // 42
            "ロッキーマウンテンホース", // 43
            "クリーブランドベイ",       // 44
            "連銭芦毛", // 45
            "パンガレ", // 46
            "ブリンドル",   // 47
            "エクスムア",   // 48
            "シャンパーニュ",   // 49
            "黒茶斑毛", // 50
            "黒金", // 51
            "ダークカーリー",   // 52
            "ブライトカーリー", // 53
            "アイスランドホース",   // 54
            "サビーノ", // 55
            "三毛", // 56
            "羊", // 57
            "ソマリノロバ", // 58
            "バンビ", // 59
            "レッサーパンダ", // 60
            "スカンク", // 61
            "ポインター", // 62
            "シマブチ", // 63
            "ファイアゼブラ", // 64
            "麒麟", // 65
            "朱雀", // 66
            "玄武", // 67
            "青龍", // 68
            "白虎", // 69
            "金虎", // 70
            "アメジスト", // 71
            "青豹", // 72
            "ぺブル", // 73
            "黒虎", // 74
            "アルビノゼブラ", // 75
            "アメショー", // 76
            "メタル", // 77
            "ゾース", // 78
            "Nokota", // 79
            "ネガパンダ", // 80
            "黒麒麟", // 81
            "チョコマーブル", // 82
            "カプチーノ", // 83
            "黒柴", // 84
            "枯茶", // 85
            "金茶パンガレ", // 86
            "茶サビーノ", // 87
            "トラシマブチ", // 88
            "赤毛", // 89
            "アパルーサブランケット", // 90
            "ミックス", // 91
            "アパルーサレオパード", // 92
            "ワオキツネザル", // 93
            "青灰毛", // 94
            "ハクトウワシ", // 95
            "茶芦毛", // 96
            "薄茶ロバ", // 97
            "鹿粕毛", // 98
            "茶ブチポインター", // 99
            "ヨウム", // 100
            "ハート", // 101
            "黒レインボー", // 102
            "白レインボー", // 103
            "マレーバク", // 104
            "ゴールドぺブル", // 105
            "黄金ブロンズ", // 106
            "ヤマアラシ", // 107
            "スモーキークリーム", // 108
            "スズメ", // 109
            "ユニコーン", // 110
            "茶トラ", // 111
            "ゾースミックス", // 112
            "茶ブリンドル", // 113
            "リトルマレーバク", // 114
            "ボルケーノ", // 115
            "クリスタル", // 116
            "モンガラ", // 117
            "サクラ", // 118
            "うりぼう", // 119
            "デザートタイガー", // 120
            "ジンベエザメ", // 121
            "フラミンゴ", // 122
            "シベリアンハスキー", // 123
            "ヤマメ", // 124
            "キングチーター", // 125
            "シャムネコ", // 126
            "ガゼル", // 127
            "タヌキ", // 128
            "星", // 129
            "雪", // 130
            "桜花", // 131
            "抹茶オレ", // 132
            "コウテイペンギン", // 133
            "クジャク", // 134
            "アカコンゴウインコ", // 135
            "ルリコンゴウインコ", // 136
            "メジロ", // 137
            "文鳥", // 138
            "セキセイインコ", // 139
            "カワセミ", // 140
            "ライチョウ", // 141
            "ひよこ", // 142
            "シャチ", // 143
            "スズメバチ", // 144
            "アゲハチョウ", // 145
            "オオムラサキ", // 146
            "テントウムシ", // 147
            "ニシキゴイ", // 148
            "金魚", // 149
            "クマノミ", // 150
            "ナンヨウハギ", // 151
            "ウミヅキチョウチョウ", // 152
            "ハタタテダイ", // 153
            "レッドドラゴン", // 154
            "ブルードラゴン", // 155
            "パイナップル", // 156
            "キツネ", // 157
            "カラカル", // 158
            "SKインコ", // 159
            "オシドリ", // 160
            "Aアゲハ", // 161
            "モルフォ", // 162
            "トケイソウ", // 163
            "波模様", // 164
            "スペード", // 165
            "ハート", // 166
            "GRドラゴン", // 167
            "BKドラゴン", // 168
            "アロハ", // 169
            "キジ", // 170
            "ボールパイソン", // 171
            "あずきオレ", // 172
            "オオアリクイ", // 173
            "ウンピョウ", // 174
            "キンケイ", // 175
            "ギンケイ", // 176
            "赤大将", // 177
            "ピンク赤大将", // 178
            "グレー赤大将", // 179
            "ダート迷彩", // 180
            "灰色迷彩", // 181
            "芝迷彩", // 182
            "４周年記念", // 183
            "ポンタ毛色", // 184
            "未設定185", // 185
            "未設定186", // 186
            "未設定187", // 187
            "未設定188", // 188
            "未設定189", // 189
            "未設定190", // 190
            "未設定191", // 191
            "未設定192", // 192
            "未設定193", // 193
            "未設定194", // 194
            "未設定195", // 195
            "未設定196", // 196
            "未設定197", // 197
            "未設定198", // 198
            "未設定199", // 199
            "未設定200", // 200
            "未設定201", // 201
            "未設定202", // 202
            "未設定203", // 203
            "未設定204", // 204
            "未設定205", // 205
            "未設定206", // 206
            "未設定207", // 207
            "未設定208", // 208
            "未設定209", // 209
            "未設定210", // 210
            "未設定211", // 211
            "未設定212", // 212
            "未設定213", // 213
            "未設定214", // 214
            "未設定215", // 215
            "未設定216", // 216
            "未設定217", // 217
            "未設定218", // 218
            "未設定219", // 219
            "未設定220", // 220
            "未設定221", // 221
            "未設定222", // 222
            "未設定223", // 223
            "未設定224", // 224
            "未設定225", // 225
            "未設定226", // 226
            "未設定227", // 227
            "未設定228", // 228
            "未設定229", // 229
            "未設定230", // 230
            "未設定231", // 231
            "未設定232", // 232
            "未設定233", // 233
            "未設定234", // 234
            "未設定235", // 235
            "未設定236", // 236
            "未設定237", // 237
            "未設定238", // 238
            "未設定239", // 239
            "未設定240", // 240
            "未設定241", // 241
            "未設定242", // 242
            "未設定243", // 243
            "未設定244", // 244
            "未設定245", // 245
            "未設定246", // 246
            "未設定247", // 247
            "未設定248", // 248
            "未設定249", // 249
            "未設定250", // 250
            "未設定251", // 251
            "未設定252", // 252
            "未設定253", // 253
            "未設定254", // 254
            "未設定255", // 255
        };

        /// <summary>
        /// Does nothing beyond one array index, so it runs in constant time and returns the same
        /// string instance for a given ID on every call. For example, get(ID.BAY2) turns BAY2 into
        /// 4 and returns Text[4], the same string as for BAY1 and BAY3.
        /// </summary>
        public static string get(ID id)
        {
            // The cast is needed because C# arrays can't be indexed by an enum value directly. Any
            // int can be cast to ID, so a value outside 0 to 255, such as (ID)300 or (ID)(-1),
            // reaches this line unchanged. The index then throws IndexOutOfRangeException, and get
            // has no fallback text for it.
            return Text[(int)id];
        }



    }
}
