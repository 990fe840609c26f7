using System;
using System.Collections.Generic;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Specifies a collection of Brimeto.MGISSDK.Geometries.Coordinates.
    /// </summary>
    public class CoordinateCollection : IList<Coordinate>
    {
        /// <summary>
        /// Backing list; every mutating member below also notifies _owner so the geometry can react
        /// to the change.
        /// </summary>
        private List<Coordinate> _coordinates;
        private MultiCoordinateGeometry _owner;

        /// <summary>
        /// Creates a new CoordinateCollection
        /// </summary>
        /// <param name="owner">The Geometry that conatins the CoordinateCollection</param>
        public CoordinateCollection(MultiCoordinateGeometry owner)
        {
            _coordinates = new List<Coordinate>();
            _owner = owner;
        }

        /// <summary>
        /// Gives internal code direct access to the list. Changes made through it, or a swapped-in
        /// list, send no notification to _owner.
        /// </summary>
        internal List<Coordinate> CoordinateList
        {
            get { return _coordinates; }
            set { _coordinates = value; }
        }

        #region IList<Coordinate> Members

        /// <summary>
        /// Returns the index of the specified item
        /// </summary>
        /// <param name="item">The item to search for</param>
        /// <returns>The index</returns>
        public int IndexOf(Coordinate item)
        {
            return _coordinates.IndexOf(item);
        }        

        /// <summary>
        /// Insert a new Coordinate
        /// </summary>
        /// <param name="index">where to insert the Coordinate</param>
        /// <param name="item">the Coordinate to insert</param>
        public void Insert(int index, Coordinate item)
        {
            _coordinates.Insert(index, item);
            // Insertion reports the new item through CoordinateAdded, the same hook used by Add,
            // rather than CoordinatesChanged.
            _owner.CoordinateAdded(item);
        }

        /// <summary>
        /// Removes a Coordinate from the collection
        /// </summary>
        /// <param name="index">The index of the Coordinate to remove</param>
        public void RemoveAt(int index)
        {
            _coordinates.RemoveAt(index);
            // Removal and replacement report through CoordinatesChanged, which carries no item,
            // since the owner has to re-examine the whole list.
            _owner.CoordinatesChanged();
        }

        /// <summary>
        /// Returns the Coordinate at the specified index
        /// </summary>
        /// <param name="index">The index of the Coordinate to return</param>
        /// <returns>The Coordinate</returns>
        public Coordinate this[int index]
        {
            get
            {
                return _coordinates[index];
            }
            set
            {
                _coordinates[index] = value;
                // The notification follows the store, so the owner sees the new value. An
                // out-of-range index throws before the owner is told anything.
                _owner.CoordinatesChanged();
            }
        }

        #endregion

        #region ICollection<Coordinate> Members

        /// <summary>
        /// Adds a coordinate to the collection
        /// </summary>
        /// <param name="item">The coordinate to add</param>
        public void Add(Coordinate item)
        {
            _coordinates.Add(item);
            _owner.CoordinateAdded(item);
        }

        /// <summary>
        /// Clears the collection of all Coordinates
        /// </summary>
        public void Clear()
        {
            _coordinates.Clear();
            // The owner is notified even when the list was already empty.
            _owner.CoordinatesChanged();
        }

        /// <summary>
        /// Returns wether an particular Coordinate is in the collection
        /// </summary>
        /// <param name="item">The Coordinate to find</param>
        /// <returns>Returns true if the Coordinate in is in the collection, false otherwise</returns>
        public bool Contains(Coordinate item)
        {
            return _coordinates.Contains(item);
        }

        /// <summary>
        /// Copies the coordinates to a Coordinate array
        /// </summary>
        /// <param name="array">Array to copy to</param>
        /// <param name="arrayIndex">Index to start at</param>
        public void CopyTo(Coordinate[] array, int arrayIndex)
        {
            _coordinates.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Count of Coordinates in the collection
        /// </summary>
        public int Count
        {
            get { return _coordinates.Count; }
        }

        /// <summary>
        /// Always returns false
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Remove a particular Coordinate from the collection
        /// </summary>
        /// <param name="item">The Coordinate to remove</param>
        /// <returns>True if it is removed, false otherwise</returns>
        public bool Remove(Coordinate item)
        {
            // The owner is only notified when an item was actually removed; removing a missing
            // item returns false and stays silent.
            bool removed = _coordinates.Remove(item);
            if (removed)
                _owner.CoordinatesChanged();
            return removed;
        }

        #endregion

        #region IEnumerable<Coordinate> Members

        /// <summary>
        /// Returns a Coordinate Enumerator
        /// </summary>
        /// <returns>A Coordinate Enumerator</returns>
        public IEnumerator<Coordinate> GetEnumerator()
        {
            return _coordinates.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an Object Enumerator
        /// </summary>
        /// <returns>An Object Enumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _coordinates.GetEnumerator();
        }

        #endregion

        #region IList<Coordinate> Members

        /// <summary>
        /// Gets or sets the number of elements that the CoordinateCollection can contain.
        /// </summary>
        public int Capacity
        {
            get { return _coordinates.Capacity; }
            // Setting Capacity below Count throws from List<T>. Capacity changes are not reported
            // to the owner.
            set { _coordinates.Capacity = value; }
        }

        /// <summary>
        /// Adds a range of Coordinates to the collection.
        /// </summary>
        /// <param name="collection">A collection of Coordinates to add</param>
        public void AddRange(IEnumerable<Coordinate> collection)
        {
            // The collection is enumerated twice, once to add and once to notify. A sequence that
            // yields different items on each pass would leave the list and the notifications out
            // of step.
            _coordinates.AddRange(collection);
            foreach (Coordinate item in collection)
                _owner.CoordinateAdded(item);
        }

        /// <summary>
        /// Removes a range of Coordinates from the collection.
        /// </summary>
        /// <param name="index">The index where to start removing.</param>
        /// <param name="count">The number of Coordinates to remove.</param>
        public void RemoveRange(int index, int count)
        {
            _coordinates.RemoveRange(index, count);
            // One CoordinatesChanged call covers the whole range, even when count is zero.
            _owner.CoordinatesChanged();
        }

        /// <summary>
        /// Inserts a collection of Coordinates at a specific position in the collection.
        /// </summary>
        /// <param name="index">The index to start inserting.</param>
        /// <param name="collection">The collection of Coordinates to insert.</param>
        public void InsertRange(int index, IEnumerable<Coordinate> collection)
        {
            _coordinates.InsertRange(index, collection);
            // As in AddRange, one CoordinateAdded per item follows the bulk insert, and the
            // sequence is enumerated a second time.
            foreach (Coordinate item in collection)
                _owner.CoordinateAdded(item);
        }

        #endregion
    }

}
