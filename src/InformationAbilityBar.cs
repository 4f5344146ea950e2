/*
 * Shows a horse's six abilities as bars by cutting child UIAutoSprites to the ability times
 * DOCMParam.InvMaxAbility. Null data empties all six bars.
 */
using UnityEngine;

public class InformationAbilityBar : MonoBehaviour
{
    /// <summary>
    /// Insertion-sort predicate that is true when v0's name orders before v1's under string
    /// CompareTo.
    /// </summary>
    private bool NameComp(UIAutoSprite v0, UIAutoSprite v1)
    {
        return v0.name.CompareTo(v1.name) < 0;
    }

    public void set(_NetTask.HorseData horseData)
    {
        UIAutoSprite[] sprites = GetComponentsInChildren<UIAutoSprite>();
        // Sorting by name decides which bar gets which stat. The object needs at least index + 6
        // such children.
        Sort.insertionsort(sprites, sprites.Length, NameComp);

        // If the first name after sorting starts with "Bar", the bars begin at 0. Otherwise one
        // other sprite sorts first and the bars start at 1.
        int index = sprites[0].name.StartsWith("Bar") ? 0 : 1;
        if (null != horseData)
        {
            sprites[index].TruncateRight(DOCMParam.InvMaxAbility * horseData.mStart);
            sprites[index + 1].TruncateRight(DOCMParam.InvMaxAbility * horseData.mCorner);
            sprites[index + 2].TruncateRight(DOCMParam.InvMaxAbility * horseData.mBox);
            sprites[index + 3].TruncateRight(DOCMParam.InvMaxAbility * horseData.mCompe);
            sprites[index + 4].TruncateRight(DOCMParam.InvMaxAbility * horseData.mTenac);
            sprites[index + 5].TruncateRight(DOCMParam.InvMaxAbility * horseData.mAgility);
        }
        else
        {
            sprites[index].TruncateRight(0.0f);
            sprites[index + 1].TruncateRight(0.0f);
            sprites[index + 2].TruncateRight(0.0f);
            sprites[index + 3].TruncateRight(0.0f);
            sprites[index + 4].TruncateRight(0.0f);
            sprites[index + 5].TruncateRight(0.0f);
        }
    }
};
