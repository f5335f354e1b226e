/*
 * A fixed-length list stored as several arrays, each sized so that one chunk of T stays under the
 * 85,000-byte large object heap threshold. Element i lives in chunk i / ourChunkSize at offset i %
 * ourChunkSize. The constructors, the indexer and the struct enumerator all use that split. The
 * length is set at construction, and the fill constructor requires exactly that many items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Util
{
    [DataContract(Name = "ChunkArray", Namespace = "JetBrains.dotMemoryUnit")]
    internal class ChunkArray<T> : IReadOnlyCollection<T>
    {
        private struct Enumerator : IEnumerator<T>
        {
            private readonly ChunkArray<T> myChunkArray;

            private int myChunkIndex;
            private int myIndexInside;
            private int myIndex;

            internal Enumerator(ChunkArray<T> chunkArray)
                : this()
            {
                myChunkArray = chunkArray;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                // The Count check comes first, so the position one past the last chunk is never
                // read. That position is reached when Count is an exact multiple of the chunk
                // size.
                if (myIndex >= myChunkArray.Count)
                    return false;

                Current = myChunkArray.myChunks[myChunkIndex][myIndexInside];

                ++myIndex;
                ++myIndexInside;

                // Advancing to the next chunk here mirrors the fill loop in the constructor.
                if (myIndexInside == ChunkArray<T>.ourChunkSize)
                {
                    myIndexInside = 0;
                    ++myChunkIndex;
                }

                return true;
            }

            public void Reset()
            {
                myChunkIndex = 0;
                myIndexInside = 0;
                myIndex = 0;
                Current = default(T);
            }

            public T Current { get; private set; }

            object IEnumerator.Current
            {
                get { return Current; }
            }
        }

        /// <summary>
        /// Size that you get with new <c>T[MaxAntiLohSizeInBytes / ourSizeOfType]</c>
        /// </summary>
        public const int MaxAntiLohSizeInBytes = 84500;
        
        /// <summary>
        /// This is the number of elements per chunk. For a 4-byte int it is 84500 / 4 = 21125; for
        /// references it is 84500 divided by the pointer size.
        /// </summary>
        private static readonly int ourChunkSize = MaxAntiLohSizeInBytes / Sizeof.Type<T>();

        [DataMember(Name = "Count")]
        private readonly int myCount;

        [DataMember(Name = "Chunks")]
        private readonly T[][] myChunks;

        public ChunkArray(int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            myCount = count;

            // Rounds count up to whole chunks. For count 50000 with 21125 per chunk, 49999 / 21125
            // + 1 = 3 chunks, and the last chunk holds 50000 - 42250 = 7750. For count 0, the
            // result is one chunk slot.
            int chunkCount = (count - 1) / ourChunkSize + 1;
            int lastChunkSize = count - ourChunkSize * (chunkCount - 1);

            myChunks = new T[chunkCount][];

            int i = 0;
            for (; i < chunkCount - 1; ++i)
                myChunks[i] = new T[ourChunkSize];

            // For count 0 no last chunk is allocated, so the single slot stays null and is never
            // indexed, because every access checks Count first.
            if (myCount > 0)
                myChunks[i] = new T[lastChunkSize];
        }

        public ChunkArray(int count, IEnumerable<T> enumerable)
            : this(count)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");

            int chunkIndex = 0;
            int indexInChunk = 0;

            int index = 0;
            foreach (T value in enumerable)
            {
                // More items than count throws here; fewer items is caught after the loop.
                if (index == myCount)
                    throw new ArgumentOutOfRangeException("count");

                myChunks[chunkIndex][indexInChunk++] = value;

                if (indexInChunk == ourChunkSize)
                {
                    indexInChunk = 0;
                    ++chunkIndex;
                }

                ++index;
            }

            if (index != myCount)
                throw new ArgumentOutOfRangeException("count");
        }

        public ChunkArray(ICollection<T> list)
            : this(list.Count, list)
        {
        }

        public int Count
        {
            get { return myCount; }
        }

        public T this[int index]
        {
            get
            {
                if (index >= myCount)
                    throw new ArgumentOutOfRangeException("index", string.Format("Index={0}, Length={1}", index, myCount));

                // Index 30000 with 21125 per chunk maps to chunk 1, offset 8875.
                int chunkIndex = index / ourChunkSize;
                int indexInChunk = index - chunkIndex * ourChunkSize;

                return myChunks[chunkIndex][indexInChunk];
            }

            set
            {
                if (index >= myCount)
                    throw new ArgumentOutOfRangeException("index", string.Format("Index={0}, Length={1}", index, myCount));

                int chunkIndex = index / ourChunkSize;
                int indexInChunk = index - chunkIndex * ourChunkSize;

                myChunks[chunkIndex][indexInChunk] = value;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }
    }
}
