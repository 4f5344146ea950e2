/*
 * Array<T> is a growable list backed by a T[] whose length is capacity_, with size_ counting the
 * used prefix. The parameterless constructor leaves the array unallocated, and reserve, resize and
 * pushBack allocate it on first need. pushBack grows the array in steps of IncSize. The indexer
 * and get/set are bounded by the backing array, not by Size. sort passes only the used prefix to
 * introsort.
 */
namespace tormerex {
    public class Array<T> {
        /// <summary>
        /// The growth step: capacities run 16, 32, 48 and so on.
        /// </summary>
        public const int IncSize = 16;
        private int capacity_;
        private int size_;
        private T[] elements_;

        public Array()
        {
            // nothing
        }

        public Array(int capacity)
        {
            capacity_ = capacity;
            elements_ = new T[capacity_];
        }

        /// <summary>
        /// Slots hold default(T), so the first size elements read as default values.
        /// </summary>
        public Array(int capacity, int size)
        {
            capacity_ = capacity;
            size_ = size;
            elements_ = new T [capacity_];
        }

        public int Capacity {
            get { return capacity_; }
        }

        public int Size {
            get { return size_; }
        }

        public T this[int index] {
            get { return elements_[index]; }
            set { elements_[index] = value; }
        }

        // reserve max capacity
        public void reserve(int capacity)
        {
            // Capacity never shrinks here.
            if (capacity <= capacity_)
            {
                return;
            }

            capacity_ = capacity;
            if (elements_ == null)
            {
                elements_ = new T[capacity_];
                return;
            }
            // Array.Resize copies the existing elements into the larger array.
            System.Array.Resize(ref elements_, capacity_);
        }

        // clear
        public void clear()
        {
            if (elements_ != null)
            {
                // The whole capacity is cleared, not just Size, so stale references are released.
                System.Array.Clear(elements_, 0, capacity_);
            }
            size_ = 0;
        }

        // resize
        public void resize(int size)
        {
            // On the growing path capacity grows to the requested size; size_ is set on both paths.
            if (capacity_ < size)
            {
                if (elements_ == null)
                {
                    capacity_ = size;
                    elements_ = new T[capacity_];
                    size_ = size;
                    return;
                }

                capacity_ = size;
                System.Array.Resize(ref elements_, capacity_);
                size_ = size;
            }
            else
            {
                size_ = size;
            }
        }

        // get
        public T get(int index)
        {
            return elements_[index];
        }

        // set
        public void set(int index, T v)
        {
            elements_[index] = v;
        }

        // append data at back
        public void pushBack(T t)
        {
            // Full when size equals capacity: on a default-constructed array the 1st push
            // allocates 16 slots and the 17th grows it to 32.
            if (capacity_ <= size_)
            {
                resize();
            }

            elements_[size_] = t;
            ++size_;
        }

        // remove
        public T removeAt(int index)
        {
            T ret = elements_[index];
            // Later elements shift down one place, preserving order at O(n) cost.
            for(int i = index + 1; i < size_; ++i)
            {
                elements_[i-1] = elements_[i];
            }
            --size_;

            return ret;
        }

        // remove
        public void remove(T t)
        {
            for (int i = 0; i < size_; ++i)
            {
                // Removes only the first match; t must be non-null because its Equals is called.
                if (t.Equals(elements_[i]))
                {
                    removeAt(i);
                    break;
                }
            }
        }

        // resize
        public void resize()
        {
            if (elements_ == null)
            {
                capacity_ = IncSize;
                elements_ = new T [capacity_];
                return;
            }

            capacity_ += IncSize;
            System.Array.Resize(ref elements_, capacity_);
        }

        // sort
        public void sort(Sort.CmpFunc<T> func)
        {
            // Only the first size_ elements are sorted.
            Sort.introsort(elements_, size_, func);
        }
    }
}
