/*
 * Clips a colored polyline to an axis-aligned rectangle in 16-bit coordinates and returns the
 * points to draw. ClipPoints walks consecutive vertex pairs. Where a segment crosses an edge, it
 * adds the crossing point, found by findPoint, or by the Liang–Barsky routine clipSegment when
 * both ends lie outside. Black points mark the travel that leaves or re-enters the rectangle. The
 * bounds cover the whole short range until SetBounds narrows them.
 */
using System.Collections.Generic;
using SharpDX;
using Color = System.Drawing.Color;

    internal class ViewportClipper
    {
        /// <summary>
        /// The bounds are inclusive, so a point lying on an edge counts as inside.
        /// </summary>
        short xMin;
        short xMax;
        short yMin;
        short yMax;

        public ViewportClipper()
        {
            xMin = yMin = -32768;
            xMax = yMax = 32767;
        }

        /// <summary>
        /// The arguments are xMin, xMax, yMin, yMax in that order. Nothing checks that each min is
        /// at most its max.
        /// </summary>
        public void SetBounds( short x1, short x2, short y1, short y2 )
        {
            xMin = x1;
            xMax = x2;
            yMin = y1;
            yMax = y2;
        }

        /// <summary>
        /// Output points have Z set to 0 and coordinates truncated to short. Colors needs at least
        /// as many entries as Vertices. A first vertex that lies outside adds nothing.
        /// </summary>
        public ColoredPoint[] ClipPoints(PointColorBuffer line)
            {
            List<ColoredPoint> points = new List<ColoredPoint>();

            Vector3[] pt = line.Vertices;
            Color[] c = line.Colors;

            Vector3 last = new Vector3();
            for (int i = 0; i < pt.Length; i++)
            {
                Vector3 cur = pt[i];

                if (cur.X >= xMin && cur.X <= xMax && cur.Y >= yMin && cur.Y <= yMax)
                {
                    if (i > 0)
                    {

                        // Entering from outside: the crossing point is added in black, so the
                        // outside stretch stays dark, and then the current point is added in its
                        // own color.
                        if (last.X < xMin || last.X > xMax || last.Y < yMin || last.Y > yMax)
                        {
                            Vector2 lastPoint = findPoint(cur, last);
                            points.Add(new ColoredPoint( (short)lastPoint.X, (short)lastPoint.Y, 0, Color.FromArgb(0, 0, 0)));
                        }
                    }

                    points.Add(new ColoredPoint((short)cur.X, (short)cur.Y, 0, c[i]));
                }
                else
                {
                    if (i > 0)
                    {
                        Vector2 inPoint, outPoint;
                        // Leaving: the crossing point takes the current vertex's color, so the
                        // visible stroke ends exactly at the edge.
                        if (last.X >= xMin && last.X <= xMax && last.Y >= yMin && last.Y <= yMax)
                        {
                            Vector2 curPoint = findPoint(last, cur);
                            points.Add(new ColoredPoint((short)curPoint.X, (short)curPoint.Y, 0, c[i]));
                        }
                        else if (clipSegment(last, cur, out inPoint, out outPoint))
                        {
                            // Both ends outside: if the segment passes through the rectangle, its
                            // entry point is added in black and its exit point in color.
                            points.Add(new ColoredPoint((short)inPoint.X, (short)inPoint.Y, 0, Color.FromArgb(0, 0, 0)));
                            points.Add(new ColoredPoint((short)outPoint.X, (short)outPoint.Y, 0, c[i]));
                        }

                        // After the first vertex, each outside vertex also adds a black point
                        // clamped to the nearest edge. For example, (20, -5) with bounds 0..10
                        // becomes (10, 0).
                        short actualX, actualY;

                        if (cur.X > xMax)
                            actualX = xMax;
                        else if (cur.X < xMin)
                            actualX = xMin;
                        else
                            actualX = (short)cur.X;

                        if (cur.Y > yMax)
                            actualY = yMax;
                        else if (cur.Y < yMin)
                            actualY = yMin;
                        else
                            actualY = (short)cur.Y;

                        points.Add(new ColoredPoint(actualX, actualY, 0, Color.FromArgb(0, 0, 0))); //black to show off screen edge
                    }
                }

                // The previous vertex decides which of the entering, leaving or crossing cases
                // applies on the next step.
                last = cur;
            }

            return points.ToArray();
        }

        /// <summary>
        /// Liang–Barsky clipping: each of the four edges narrows the parameter range [t0, t1], and
        /// the method returns false once that range is empty. Example with bounds 0..8, a=(-10,5),
        /// b=(10,5): the left edge gives t0=0.5 and the right edge gives t1=0.9, so the result is
        /// (0,5) to (8,5).
        /// </summary>
        private bool clipSegment(Vector3 a, Vector3 b, out Vector2 p0, out Vector2 p1)
        {
            p0 = p1 = new Vector2();
            float t0 = 0, t1 = 1;
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float[] p = { -dx, dx, -dy, dy };
            float[] q = { a.X - xMin, xMax - a.X, a.Y - yMin, yMax - a.Y };
            for (int k = 0; k < 4; k++)
            {
                // A segment parallel to this edge is rejected only if it lies wholly outside the
                // edge.
                if (p[k] == 0)
                {
                    if (q[k] < 0)
                        return false;
                }
                else
                {
                    float r = q[k] / p[k];
                    // A negative p means the segment enters across this edge, which can only raise
                    // t0. A positive p means it leaves, which can only lower t1.
                    if (p[k] < 0)
                    {
                        if (r > t1) return false;
                        if (r > t0) t0 = r;
                    }
                    else
                    {
                        if (r < t0) return false;
                        if (r < t1) t1 = r;
                    }
                }
            }
            p0 = new Vector2(a.X + t0 * dx, a.Y + t0 * dy);
            p1 = new Vector2(a.X + t1 * dx, a.Y + t1 * dy);
            return true;
        }

        /// <summary>
        /// Gives the X at which the line through the two points reaches y = boundary. A vertical
        /// line returns its own X.
        /// </summary>
        private float findXbtwnY(Vector3 point1, Vector3 point2, float boundary)
        {
            float slope;
            if (point1.X != point2.X)
                slope = (point1.Y - point2.Y) / (point1.X - point2.X);
            else
                return point1.X;

            return (boundary - point1.Y) / slope + point1.X;
        }

        /// <summary>
        /// Gives the Y at which the line reaches x = boundary. A horizontal line returns its own Y.
        /// </summary>
        private float findYbtwnX(Vector3 point1, Vector3 point2, float boundary)
        {
            float slope;
            if (point1.Y != point2.Y)
                slope = (point1.Y - point2.Y) / (point1.X - point2.X);
            else
                return point1.Y;

            return slope * (boundary - point1.X) + point1.Y;
        }

        /// <summary>
        /// Expects a inside and b outside, and returns the point where the segment meets the
        /// rectangle's border. Example with bounds 0..10, a=(5,5), b=(15,20): b lies in the
        /// top-right corner region. The slope is 1.5, so X at y=10 is 5/1.5+5 ≈ 8.33, which is
        /// within xMax, and the result is (8.33, 10).
        /// </summary>
        private Vector2 findPoint( Vector3 a, Vector3 b )
        {
            Vector2 ret;

            if (b.X >= xMin && b.X <= xMax)
            {
                if (b.Y > yMax)
                    ret = new Vector2(findXbtwnY(a, b, yMax), yMax);
                else
                    ret = new Vector2(findXbtwnY(a, b, yMin), yMin);
            }
            else if (b.Y <= yMax && b.Y >= yMin)
            {
                if (b.X > xMax) //RIGHT
                    ret = new Vector2(xMax, findYbtwnX(a, b, xMax));
                else
                    ret = new Vector2(xMin, findYbtwnX(a, b, xMin));
            }
            else if (b.X > xMax && b.Y > yMax)
            {
                // In a corner region the horizontal edge is tried first. If that crossing lies
                // beyond the vertical edge, the line leaves through the vertical edge instead.
                float newX = findXbtwnY(a, b, yMax);
                if (newX > xMax)
                    ret = new Vector2(xMax, findYbtwnX(a, b, xMax));
                else
                    ret = new Vector2(newX, yMax);
            }
            else if (b.X > xMax && b.Y < yMin)
            {
                float newX = findXbtwnY(a, b, yMin);
                if (newX > xMax)
                    ret = new Vector2(xMax, findYbtwnX(a, b, xMax));
                else
                    ret = new Vector2(newX, yMin);
            }
            else if (b.X < xMin && b.Y > yMax)
            {
                float newX = findXbtwnY(a, b, yMax);
                if (newX < xMin)
                    ret = new Vector2(xMin, findYbtwnX(a, b, xMin));
                else
                    ret = new Vector2(newX, yMax);
            }
            else
            {
                float newX = findXbtwnY(a, b, yMin);
                if (newX < xMin)
                    ret = new Vector2(xMin, findYbtwnX(a, b, xMin));
                else
                    ret = new Vector2(newX, yMin);
            }

            return ret;
        }
    }
