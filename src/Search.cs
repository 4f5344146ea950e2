/// <summary>
/// オブジェクトを簡単に検索するためのクラス
/// </summary>
public class Search
{
    /// <summary>
    /// Negative, zero or positive as v0 is less than, equal to or greater than v1; elements must be
    /// sorted ascending by this order.
    /// </summary>
    public delegate int CmpFunc<T>(T  v0 , T  v1);
    public static bool binarySearch<T>( int num , T[] elements , T value , CmpFunc<T>  func )
    {
        int middle = 0;
        int begin = 0;
        // Only the first num elements are searched, so num must not exceed the array length.
        int end = (int)num;
        while ( begin < end)
        {
            // The loop finds the first index whose element compares greater than value, and
            // begin-1 is then the last element not greater. For {2,4,4,7} and value 4, begin ends
            // at 3 and index 2 matches.
            middle = (begin + end) >> 1;
            if (func(elements[middle], value) <= 0)
            {
                begin= middle  + 1;
            }
            else{
                end = middle;
            }
        }
        // begin is 0 when every element is greater than value or num is 0, so nothing can match.
        if (begin <= 0)
            return false;
        begin --;
        return (func( elements[begin] , value ) == 0);
    }

    /// <summary>
    /// 二分探索するメソッド。
    /// </summary>
    /// <returns>発見したら 見つかった配列の index ， 発見できなかった場合 -1</returns>
    public static int binarySearchIndex<T>(int num, T[] elements, T value, CmpFunc<T> func)
    {
        int middle = 0;
        int begin = 0;
        int end = (int)num;
        while (begin < end)
        {
            middle = (begin + end) >> 1;
            if (func(elements[middle], value) <= 0)
            {
                begin = middle + 1;
            }
            else
            {
                end = middle;
            }
        }
        if (begin <= 0)
            return -1;
        begin--;
        // With duplicates, the index of the last equal element is returned.
        return (func(elements[begin], value) == 0) ? begin : -1;
    }

    /// <summary>
    /// Same search, compared on mUniqueID, so elements must be sorted ascending by that ID.
    /// </summary>
    public static int binarySearch( int num , _NetTask.HorseData[] elements , ulong value )
    {
        int middle = 0;
        int begin = 0;
        int end = (int)num;
        while (begin < end)
        {
            middle = (begin + end) >> 1;
            if (elements[middle].mUniqueID <= value)
            {
                begin = middle + 1;
            }
            else {
                end = middle;
            }
        }
        if (begin <= 0)
            return -1;
        --begin;
        return elements[begin].mUniqueID == value ? begin : -1;
    }
}
