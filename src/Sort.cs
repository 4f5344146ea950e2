/// <summary>
/// Sorts the range [start, end) of an array in place, so that an element the predicate ranks before
/// another ends up earlier. Each algorithm has a range form and a count form, and the count form
/// sorts [0, n). Quicksort and introsort partition around the middle element and pass ranges under
/// 47 elements to insertion sort. Introsort falls back to heapsort when its depth budget runs out.
/// A separate helper inserts a uint into an ascending prefix.
/// </summary>
public class Sort
{
    public Sort()
    {
    }

    private static void swap<T>(ref T lhs, ref T rhs)
    {
        var temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    public static void insertionsort<T>(T[] v, int start, int end, CmpFunc<T> func)
    {
        for (int i = start + 1; i < end; i++)
        {
            // Swaps v[i] leftward until the predicate no longer ranks it before its neighbour, so
            // [start, i] is ordered after each pass; elements the predicate treats as equal keep
            // their order.
            for (int j = i; start < j; j--)
            {
                int idx = j - 1;
                if (func(v[j], v[idx]))
                {
                    swap(ref v[j], ref v[idx]);
                }
                else
                {
                    break;
                }
            }
        }
    }

    public static void insertionsort<T>(T[] v, int n, CmpFunc<T> func)
    {
        insertionsort(v, 0, n, func);
    }

    public static void heapsort<T>(T[] v, int start, int end, CmpFunc<T> func)
    {
        var size = end - start;

        // Heap positions are 1-based, with position p stored at v[p - 1 + start], so its children
        // are 2p and 2p + 1. Choosing the child that the predicate ranks later puts an element
        // that sorts last at the root.
        for (int i = size >> 1; 1 <= i; --i)
        {
            var n = i;
            var v0 = v[i - 1 + start];
            int nn;
            for (; (nn = (n << 1)) <= size; n = nn)
            {
                if (nn < size && func(v[nn - 1 + start], v[nn + start]))
                {
                    nn += 1;
                }
                if (!func(v0, v[nn - 1 + start]))
                {
                    break;
                }
                v[n - 1 + start] = v[nn - 1 + start];
            }
            v[n - 1 + start] = v0;
        }
        // Each pass moves the root into the last heap slot, shrinks the heap by one, and sifts the
        // old last element down from the root, filling the tail in order from the end.
        while (1 < size)
        {
            var v0 = v[size - 1 + start];
            v[size - 1 + start] = v[start];
            size--;

            var n = 1;
            int nn;
            for (; (nn = (n << 1)) <= size; n = nn)
            {
                if (nn < size && func(v[nn - 1 + start], v[nn + start]))
                {
                    nn += 1;
                }
                if (!func(v0, v[nn - 1 + start]))
                {
                    break;
                }
                v[n - 1 + start] = v[nn - 1 + start];
            }
            v[n - 1 + start] = v0;
        }
    }

    public static void heapsort<T>(T[] v, int n, CmpFunc<T> func)
    {
        heapsort(v, 0, n, func);
    }

    public static void quicksort<T>(T[] v, int start, int end, CmpFunc<T> func)
    {
        var size = end - start;
        if (size < 47)
        {
            insertionsort(v, start, end, func);
            return;
        }

        var l = start;
        var r = end - 1;
        var pivot = v[(start + end) >> 1];

        // l stops at an element not ranked before the pivot, and r stops at one the pivot is not
        // ranked before. These out-of-place pairs are swapped until the indices meet or cross.
        for (; ; )
        {
            while (func(v[l], pivot))
            {
                ++l;
            }
            while (func(pivot, v[r]))
            {
                --r;
            }
            if (r <= l)
            {
                break;
            }
            swap(ref v[l], ref v[r]);
            ++l;
            --r;
        }

        // Recursion covers [start, l) and [r + 1, end). An element where l and r met is left in
        // place, and single-element ranges are skipped.
        if (1 < (l - start))
        {
            quicksort(v, start, l, func);
        }
        r += 1;
        if (1 < (end - r))
        {
            quicksort(v, r, end, func);
        }
    }

    public static void quicksort<T>(T[] v, int n, CmpFunc<T> func)
    {
        quicksort(v, 0, n, func);
    }

    public static void introsort<T>(T[] v, int start, int end, int depth, CmpFunc<T> func)
    {
        var size = end - start;
        if (size < 47)
        {
            insertionsort(v, start, end, func);
            return;
        }
        if (depth <= 0)
        {
            heapsort(v, start, end, func);
            return;
        }

        var l = start;
        var r = end - 1;
        var pivot = v[(start + end) >> 1];
        for (; ; )
        {
            while (func(v[l], pivot))
            {
                ++l;
            }
            while (func(pivot, v[r]))
            {
                --r;
            }
            if (r <= l)
            {
                break;
            }
            swap(ref v[l], ref v[r]);
            ++l;
            --r;
        }

        // One budget level is spent per partition, and both halves share it.
        --depth;
        if (1 < (l - start))
        {
            introsort(v, start, l, depth, func);
        }
        r += 1;
        if (1 < (end - r))
        {
            introsort(v, r, end, depth, func);
        }
    }

    public static void introsort<T>(T[] v, int n, CmpFunc<T> func)
    {
        // depth is floor(log2 n). For example, n = 100 halves through 50, 25, 12, 6, 3 and 1,
        // which gives 6.
        int depth = 0;
        for (int i = n; 1 < i; i >>= 1)
        {
            ++depth;
        }
        introsort(v, 0, n, depth, func);
    }

    public delegate bool CmpFunc<T>(T v0, T v1);

    public static int insertion(uint[] v, int n, uint t)
    {
        // Writing t at v[n] first leaves it at the end when no element is greater than or equal to
        // it, so v needs room for n + 1 elements.
        v[n] = t;
        for (int i = 0; i < n; ++i)
        {
            if (t <= v[i])
            {
                // Shifts the tail right so t lands before the first element greater than or equal
                // to it.
                for (int j = n; i < j; --j) v[j] = v[j - 1];
                v[i] = t;
                break;
            }
        }
        return n + 1;
    }
}
