/*
 * Holds a fixed-length float vector. SetSize discards the old contents and allocates a zeroed
 * array, and the default constructor gives size 0. Indexing goes straight to the private array, so
 * an out-of-range index throws.
 */
using System;

namespace Math
{
    public class VectorX
    {
        float[] Data { get; set; }

        public VectorX(int size)
        {
            SetSize(size);
        }

        public VectorX()
        {
            SetSize(0);
        }

        public void Zero()
        {
            for (int i = 0; i < Data.Length; i++)
                Data[i] = 0;
        }

        public void SetSize(int size)
        {
            Data = new float[size];
            Zero();            
        }
        public int GetSize()
        {
            return Data.Length;
        }

        public float this[int index]
        {
            get { return Data[index]; }
            set { Data[index] = value; }
        }
    }

    
}
