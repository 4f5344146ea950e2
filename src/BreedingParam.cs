/*
 * Converts breeding items into three chances on a 0 to 100 scale, and holds small static formulas
 * for weather, affinity and breeding counts. GetBreedingItemChance tallies the items into a
 * male-versus-female count and a sire-versus-dam count, turns each into a chance with the nested
 * Chance helper, compounds a separate special-fur chance, and returns all three in a
 * BreedingChance. No instance state is kept, so the helpers can be called in any order.
 */
using System;
using System.Linq;
using _NetTask;

public class BreedingParam {
    private struct Chance {
        /// <summary>
        /// A positive count climbs from 50 toward 100, and zero or a negative count mirrors the
        /// same curve downward. With coeff 0.3, count 2 gives 75, count 0 gives 50 and count -1
        /// gives 100 - 65 = 35.
        /// </summary>
        public static int val(int count, float coeff) {
            const int maxChance = BreedMaxPoint;
            if (0 < count) {
                return calc(count, coeff);
            } else {
                return maxChance - calc(-count, coeff);
            }
        }

        /// <summary>
        /// Each loop pass closes a coeff share of the gap to 100, truncated to an int: 50, 65, 75
        /// for counts 0, 1, 2. Counts above 100 return 100 at once, so the ±10000 items skip the
        /// loop. When called from val the argument is never negative.
        /// </summary>
        public static int calc(int count, float coeff) {
            const int maxChance = BreedMaxPoint;
            if (BreedMaxPoint < count) {
                return maxChance;
            } else if (count < -100) {
                return 0;
            } else {
                const int baseChance = maxChance / 2;
                int val = baseChance;
                while (count-- != 0) {
                    val += (int)((maxChance - val) * coeff);
                }
                return val;
            }
        }
    }

    /// <summary>
    /// Fur variant types in [3076, 3996) fold onto one of four types starting at 3016 by their
    /// offset modulo 4, e.g. 3081 has offset 5 and becomes 3017.
    /// </summary>
    private const int FurVariantTypeBegin = 3076;
    private const int FurVariantTypeEnd = 3996;
    private const int FurBaseType = 3016;

    public BreedingParam() {
    }

    /// 交配結果の確率を取得する
    private int GetBreedingResultChance(HorseData sire, HorseData dam) {
        return 0;
    }

    /// 交配道具からサポートの確率を取得する
    public BreedingChance GetBreedingItemChance(OBJECT_TYPE[] items, int numItems) {
        // Each tier adds or subtracts 1, 2 or 3, while tier 3 adds ±10000 so it outweighs the
        // lower tiers, and opposite tier-3 items cancel out. Only the first numItems entries are
        // read, so numItems must not exceed the array length.
        int maleItemCount = 0;
        int sireItemCount = 0;
        for (int i = 0; i < numItems; ++i) {
            switch (items[i]) {
            case OBJECT_TYPE.OBJ_TYPE_NONE:
            default:
                break;

            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_MALE_0:
                maleItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_MALE_1:
                maleItemCount++;
                maleItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_MALE_2:
                maleItemCount++;
                maleItemCount++;
                maleItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_MALE_3:
                maleItemCount += 10000;
                break;

            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FEMALE_0:
                maleItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FEMALE_1:
                maleItemCount--;
                maleItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FEMALE_2:
                maleItemCount--;
                maleItemCount--;
                maleItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FEMALE_3:
                maleItemCount += -10000;
                break;

            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_SIRE_0:
                sireItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_SIRE_1:
                sireItemCount++;
                sireItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_SIRE_2:
                sireItemCount++;
                sireItemCount++;
                sireItemCount++;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_SIRE_3:
                sireItemCount += 10000;
                break;

            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_DAM_0:
                sireItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_DAM_1:
                sireItemCount--;
                sireItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_DAM_2:
                sireItemCount--;
                sireItemCount--;
                sireItemCount--;
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_DAM_3:
                sireItemCount += -10000;
                break;
            }
        }
        int maleChance = Chance.val(maleItemCount, 0.3f);
        int sireTypeChance = Chance.val(sireItemCount, 0.3f);

        // Unlike Chance, this compounds from 0 rather than 50: each step adds 30% of the remaining
        // gap, so one, two and three steps give 30, 51 and 65. FUR_ANY_3 sets the chance to 100,
        // after which further steps add nothing.
        int specialFurChance = 0;
        for (int i = 0; i < numItems; ++i) {
            var type = items[i];
            // 差分を使う場合は本体に変換
            if (FurVariantTypeBegin <= (int)type && (int)type < FurVariantTypeEnd) {
                var distType = ((int)type - FurVariantTypeBegin) % 4;
                type = (OBJECT_TYPE)(FurBaseType + distType);
            }

            switch (type) {
            case OBJECT_TYPE.OBJ_TYPE_NONE:
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FUR_ANY_0:
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FUR_ANY_1:
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FUR_ANY_2:
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                specialFurChance += (int)((BreedingParam.BreedMaxPoint - specialFurChance) * 0.3f);
                break;
            case OBJECT_TYPE.OBJ_TYPE_ITEM_BREEDING_FUR_ANY_3:
                specialFurChance = BreedingParam.BreedMaxPoint;
                break;
            }
        }
        var chance = new BreedingChance();
        chance.maleChance = maleChance;
        chance.sireTypeChance = sireTypeChance;
        chance.spFurChance = specialFurChance;
        return chance;
    }

    public struct BreedingChance {
        /// 特殊毛色の確率
        public int spFurChance;
        /// 片親の特性が発動するかどうか
        public int sireTypeChance;
        /// オスを生ませるかどうか
        public int maleChance;
    }

    /// <summary>
    /// BreedTotalMax is 1600, the point total at which GetBreedingMax reaches its cap.
    /// </summary>
    public const int BreedMaxPoint = 100;
    public const int BreedMaxCount = 16;
    public const ushort BreedTotalMax = (ushort)(BreedMaxPoint * BreedMaxCount);

    /// <summary>
    /// Rarities 2 and 3 give 5 / 5.0 * 50 + 50 = 100; the result is not capped.
    /// </summary>
    public static int GetWeather(int sireRare, int damRare) {
        var chance = (sireRare + damRare) / 5.0f;
        return (int)(chance * 50) + 50;
    }

    /// <summary>
    /// Derives a pseudo-random value that is fixed for each pair of IDs, then scales charm by 50%
    /// to 149%: a remainder of 30 turns charm 80 into 80 * 80 / 100 = 64. Only the low 32 bits of
    /// horseID affect the result.
    /// </summary>
    public static int GetAffinity(ulong horseID, uint itemID, int charm) {
        uint h = (uint)(horseID ^ itemID);
        uint a = (h * 0x41c64e6d + 0x3039) & 0x7fffffff;
        return (int)(charm * ((a % 100) + 50) / 100.0f);
    }

    /// <summary>
    /// 250 points give 2 breedings with 50 left over, while 1750 points give 16 and 150, because
    /// points beyond the cap stay in rest.
    /// </summary>
    public static void GetBreedingMax(out int breedMax, out int rest, ushort breedPoint) {
        breedMax = System.Math.Min(breedPoint / BreedMaxPoint, BreedMaxCount);
        rest = breedPoint - breedMax * BreedMaxPoint;
    }
}
