namespace GALMEZA.Vision.Core.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class EdgePitchCollection.
    /// Implements the <see cref="IEnumerable{EdgePitchData}" />
    /// </summary>
    /// <seealso cref="IEnumerable{EdgePitchData}" />
    public class EdgePitchCollection : IEnumerable<EdgePitchData>
    {
        #region Private Variables

        /// <summary>
        /// The collection
        /// </summary>
        private readonly IEnumerable<EdgePitchData> _collection;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the type of the pitch.
        /// </summary>
        /// <value>The type of the pitch.</value>
        public EdgePitchType PitchType { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgePitchCollection" /> class.
        /// </summary>
        /// <param name="pitchType">Type of the pitch.</param>
        /// <param name="collection">The collection.</param>
        /// <exception cref="ArgumentNullException">collection</exception>
        public EdgePitchCollection(EdgePitchType pitchType, IEnumerable<EdgePitchData> collection)
        {
            // The pitch type is stored alongside the sequence so consumers can tell what the
            // distances measure.
            this.PitchType   = pitchType;
            // The sequence is kept by reference and is not copied. If a caller later changes the
            // underlying collection, what this wrapper enumerates changes too. A lazy query passed
            // in is re-run on each enumeration.
            this._collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        /// <summary>
        /// Gets the pitch distances.
        /// </summary>
        /// <returns>IEnumerable&lt;System.Double&gt;.</returns>
        public IEnumerable<double> GetPitchDistances()
        {
            // Lazily projects each entry's Distance. Every enumeration walks the wrapped sequence
            // again, so an empty collection yields an empty sequence and never null.
            return this._collection.Select(s => s.Distance);
        }

        #endregion

        #region Implicit/Explicit Interface Implementations

        /// <inheritdoc />
        public IEnumerator<EdgePitchData> GetEnumerator()
        {
            // Hands out the wrapped sequence's own enumerator, so enumeration order and behaviour
            // under changes are those of the collection passed to the constructor.
            return this._collection.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both always walk the same
            // items.
            return this.GetEnumerator();
        }
        #endregion
    }
}
