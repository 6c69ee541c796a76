/*
 * Defines the grid coordinate type and the per-cell data: jewel type, flags, lock state and
 * gravity direction.
 */
using System;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class Index
    {
        public int i;
        public int j;

        public Index() { }

        public Index(int i, int j)
        {
            Set(i, j);
        }

        public Index Clone()
        {
            return new Index { i = this.i, j = this.j };
        }

        public void Set(int i, int j)
        {
            this.i = i;
            this.j = j;
        }

        /// <summary>
        /// Mutates this instance and returns it, so chained calls shift the original; Clone first
        /// to keep it.
        /// </summary>
        public Index Offset(int di, int dj)
        {
            this.i += di;
            this.j += dj;
            return this;
        }

        /// <summary>
        /// Checks only the lower bound; an index past the field's size still counts as valid.
        /// </summary>
        public bool IsValid()
        {
            return (0 <= i && 0 <= j);
        }

        /// <summary>
        /// This overloads rather than overrides object.Equals, so collections and == still compare
        /// references.
        /// </summary>
        public bool Equals(Index index)
        {
            return index.i == i && index.j == j;
        }

        public void CopyFrom(Index src)
        {
            this.i = src.i;
            this.j = src.j;
        }

        public override string ToString()
        {
            return string.Format("Index( i = {0}; j = {1} )", i, j);
        }
    }

    [Serializable]
    public class Cell
    {
        //
        // Is there any lock key on cell
        //
        public bool isLock = false;
        public CellFlag flag;

        public Index index = new Index();

        //
        // jewel type
        // -1 - no exist
        //
        public int type = -1;

        public Vector2 gravity = Vector2.down;

        public Cell() { }
    }
}
