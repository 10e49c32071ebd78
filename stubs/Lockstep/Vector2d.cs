// Stand-in for the Lockstep framework's Vector2d (outside code): a 16.16 fixed-point point on the map's x/y plane.
using UnityEngine;

namespace Lockstep
{
    public struct Vector2d
    {
        public long x;
        public long y;

        public static readonly Vector2d zero = new Vector2d(0, 0);

        public Vector2d(long x, long y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2d(Vector3 position)
        {
            x = FixedMath.Create(position.x);
            y = FixedMath.Create(position.y);
        }

        /// <summary>
        /// Length in fixed point; the integer square root keeps it the same on every client.
        /// </summary>
        public long magnitude
        {
            get
            {
                ulong squared = (ulong)(x * x + y * y);
                ulong root = (ulong)System.Math.Sqrt(squared);
                while (root * root > squared)
                    root--;
                while ((root + 1) * (root + 1) <= squared)
                    root++;
                return (long)root;
            }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x.ToFloat(), y.ToFloat(), 0);
        }

        public static Vector2d operator +(Vector2d a, Vector2d b)
        {
            return new Vector2d(a.x + b.x, a.y + b.y);
        }

        public static Vector2d operator -(Vector2d a, Vector2d b)
        {
            return new Vector2d(a.x - b.x, a.y - b.y);
        }

        public static Vector2d operator *(Vector2d v, long scale)
        {
            return new Vector2d(v.x.Mul(scale), v.y.Mul(scale));
        }
    }
}
