// Stands in for Unity's standard assets (UnityStandardAssets.Utility): a route through waypoints and a car's
// progress along it. Own code, written from what sledge calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>A closed route through this object's children, in order, and back to the first.</summary>
    public class WaypointCircuit : MonoBehaviour
    {
        List<Vector3> points => transform.children.Select(t => t.position).ToList();

        public float Length
        {
            get
            {
                List<Vector3> p = points;
                return p.Select((a, i) => Vector3.Distance(a, p[(i + 1) % p.Count])).Sum();
            }
        }

        /// <summary>The point at a distance along the route, laps wrapped.</summary>
        public Vector3 GetRoutePosition(float distance)
        {
            List<Vector3> p = points;
            distance = Mathf.Repeat(distance, Length);
            for (int i = 0; ; i++)
            {
                Vector3 a = p[i % p.Count], b = p[(i + 1) % p.Count];
                float segment = Vector3.Distance(a, b);
                if (distance <= segment || i >= p.Count) return a + (b - a) * (distance / segment);
                distance -= segment;
            }
        }

        /// <summary>The distance along the route of the route's point nearest to position.</summary>
        public float GetRouteDistance(Vector3 position)
        {
            List<Vector3> p = points;
            float best = float.MaxValue, best_distance = 0, along = 0;
            for (int i = 0; i < p.Count; i++)
            {
                Vector3 a = p[i], ab = p[(i + 1) % p.Count] - a;
                float t = Mathf.Clamp01(Vector3.Dot(position - a, ab) / ab.sqrMagnitude);
                float miss = (a + ab * t - position).sqrMagnitude;
                if (miss < best)
                {
                    best = miss;
                    best_distance = along + ab.magnitude * t;
                }
                along += ab.magnitude;
            }
            return best_distance;
        }
    }

    /// <summary>How far its car has come along the circuit: 0 at the circuit's start, where the race starts (less on
    /// the grid behind it), growing lap after lap.</summary>
    public class WaypointProgressTracker : MonoBehaviour
    {
        public WaypointCircuit circuit;
        /// <summary>How far ahead of the car's place on the route the target lies.</summary>
        public float lookAhead = 10;
        public float progress;
        /// <summary>The car's place on the route.</summary>
        public Vector3 point;
        /// <summary>The point lookAhead further on the route.</summary>
        public Vector3 target;
        bool placed;

        void FixedUpdate()
        {
            if (circuit == null) return;
            float length = circuit.Length, nearest = circuit.GetRouteDistance(transform.position);
            // The nearest point moves less than half a lap in a step, whichever way the car goes.
            progress = placed ? progress + Mathf.Repeat(nearest - progress + length / 2, length) - length / 2 : Mathf.Repeat(nearest + length / 2, length) - length / 2;
            placed = true;
            point = circuit.GetRoutePosition(progress);
            target = circuit.GetRoutePosition(progress + lookAhead);
        }
    }
}
