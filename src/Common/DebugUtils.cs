/*
 * Debug helpers: one prints a transform's chain of ancestors, and one draws a parametric curve as
 * line segments through a draw function the caller supplies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Common
{
    public class DebugUtils
    {
        public delegate void LineDrawFunc(Vector3 from, Vector3 to);

        public static string FormattedTransformHierarchyString(Transform t)
        {
            List<string> names = new List<string>();

            for (; t != null; t = t.parent)
            {
                names.Add(t.name);
            }

            // The root comes first and each level is indented one more space: Root, Arm, Hand
            // gives "Root\n Arm\n  Hand\n".
            names.Reverse();

            string path = string.Empty;

            for (int i = 0; i < names.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    path += " ";
                }

                path += names[i] + "\n";
            }

            return path;
        }

        public static void DrawFunction(Func<float, Vector3> f, float tmin, float tmax, int segments, LineDrawFunc drawFunc)
        {
            float d = tmax - tmin;

            // segments counts sample points, so segments - 1 lines are drawn. With 3 over 0 to 2,
            // the samples are t = 0, 1, 2 and two lines are drawn; fewer than 2 draws nothing.
            for (int i = 1; i < segments; i++)
            {
                float t0 = (float)(i - 1) / (float)(segments - 1);
                float t1 = (float)(i) / (float)(segments - 1);

                var point0 = f(t0 * d + tmin);
                var point1 = f(t1 * d + tmin);

                drawFunc(point0, point1);
            }
        }
    }
}
