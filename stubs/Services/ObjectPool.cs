// Stand-in for the maker's MirevexEngine.ObjectPool<T>: hands out pooled items (or new ones) and keeps at most its size of freed items.
using System;
using System.Collections.Generic;

namespace MirevexEngine
{
    public class ObjectPool<T>
    {
        readonly int _size;
        readonly Func<T> _create;
        readonly Action<T> _reset;
        readonly Stack<T> _free;

        /// <summary>
        /// create makes a new item when the pool is empty; reset (may be null) runs on each item
        /// given back through Free.
        /// </summary>
        public ObjectPool(int size, Func<T> create, Action<T> reset)
        {
            _size = Math.Max(0, size);
            _create = create;
            _reset = reset;
            _free = new Stack<T>(_size);
        }

        #region Public_Methods

        public T Allocate()
        {
            if (_free.Count > 0)
                return _free.Pop();

            return _create != null ? _create() : default(T);
        }

        /// <summary>
        /// Takes the item back; once the pool already holds its size of items, the item is dropped.
        /// </summary>
        public void Free(T item)
        {
            if (item == null)
                return;

            if (_reset != null)
                _reset(item);

            if (_free.Count < _size && !_free.Contains(item))
                _free.Push(item);
        }

        #endregion
    }
}
