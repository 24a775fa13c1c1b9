/*
 * Ribbon trail built from timed points sampled from its transform. Enabled trails register in a
 * static list that TickAll updates: old points are dropped, a new one is added at a fixed
 * interval, and a strip of two vertices per point is rebuilt into a separately instantiated
 * renderer's mesh. Finish stops sampling and lets remaining points age out before despawning;
 * FinishImmediatly returns it to the pool now. OffsetAll shifts every stored point of every trail
 * by one delta.
 */
using UnityEngine;

namespace QuaviTro
{
    public class OffsetTrail : MonoBehaviour
    {
        [SerializeField]
        private OffsetTrailConf Conf;
        private float LastCreatedTs;
        private System.Collections.Generic.List<TrailPoint> Points;
        private Transform T;
        private MeshBuffer MeshBuffer;
        private DynMeshRenderer RenderObject;
        private bool Finishing;

        private static readonly System.Collections.Generic.List<OffsetTrail> Instances = new System.Collections.Generic.List<OffsetTrail>();

        struct TrailPoint
        {
            public Vector3 Position;
            public Vector3 Normal;
            public float CreatedTs;
        }

        public static void TickAll()
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                Instances[i].Tick();
            }
        }

        public static void OffsetAll(Vector3 deltaPos)
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                Instances[i].Offset(deltaPos);
            }
        }

        public void Begin()
        {
            gameObject.SetActive(true);
            Finishing = false;
        }

        public void Finish()
        {
            // Despawns after MaxAge, by when every remaining point has aged out and the ribbon has
            // shrunk away.
            this.DespawnInSecs(Conf.MaxAge);
            Finishing = true;
        }

        public void FinishImmediatly()
        {
            GOPool.Despawn(gameObject);
        }

        void Awake()
        {
            T = transform;
            Points = new System.Collections.Generic.List<TrailPoint>();
            MeshBuffer = new MeshBuffer();
        }

        private void OnEnable()
        {
            if (RenderObject == null)
            {
                // Made once, not parented to the trail, hidden on disable and destroyed in
                // OnDestroy.
                RenderObject = Instantiate(Conf.RendererPrefab);
            }
            RenderObject.gameObject.SetActive(true);
            Instances.Add(this);
        }

        private void OnDisable()
        {
            Instances.Remove(this);
            // Points and buffer are emptied so a pooled trail starts clean on its next use.
            Points.Clear();
            MeshBuffer.Reset();

            if (RenderObject != null)
            {
                RenderObject.gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            if(RenderObject != null)
            {
                Destroy(RenderObject.gameObject);
                RenderObject = null;
            }
        }

        void OnDrawGizmosSelected()
        {
            if(Points != null)
            {
                for (int idx = 0; idx < Points.Count; idx++)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawSphere(Points[idx].Position, 0.2f);

                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(Points[idx].Position, Points[idx].Position + Points[idx].Normal.normalized);

                    if (idx > 0)
                    {
                        Gizmos.color = Color.yellow;
                        Gizmos.DrawLine(Points[idx - 1].Position, Points[idx].Position);
                    }
                }
            }
        }

        void Offset(Vector3 deltaPos)
        {
            for(int i = 0; i < Points.Count; i++)
            {
                // TrailPoint is a struct, so each is copied, changed and written back.
                TrailPoint pnt = Points[i];
                pnt.Position += deltaPos;
                Points[i] = pnt;
            }
        }

        void Tick()
        {
            // Points are appended in time order, so the newest expired one marks the cut: it and
            // everything older are removed in one call.
            for(int i = Points.Count - 1; i >= 0; i--)
            {
                if (Time.time - Points[i].CreatedTs > Conf.MaxAge)
                {
                    Points.RemoveRange(0, i + 1);
                    break;
                }
            }

            // Samples at most once per CreationDeltaTime (0.02 s gives about 50 points a second),
            // and not at all while finishing.
            if (!Finishing && Time.time - LastCreatedTs >= Conf.CreationDeltaTime)
            {
                Points.Add(new TrailPoint { Position = T.position, Normal = T.up, CreatedTs = Time.time});
                LastCreatedTs = Time.time;
            }

            // The mesh is rebuilt from scratch every tick; with fewer than two points it stays
            // empty.
            RenderObject.Mesh.Clear();
            if (Points.Count > 1)
            {
                AddPointVerts(0, Points[1].Position - Points[0].Position);

                for (int i = 1; i < Points.Count; i++)
                {
                    var fwd = Points[i].Position - Points[i - 1].Position;
                    if(i + 1 < Points.Count)
                    {
                        // Inner points use the average of both neighbouring segment directions so
                        // joins bend smoothly; the ends use their one segment.
                        fwd = (fwd.normalized + (Points[i + 1].Position - Points[i].Position).normalized) / 2f;
                    }
                    AddPointVerts(i, fwd);

                    // Point i-1 owns vertices 2i-2 and 2i-1, point i owns 2i and 2i+1; two
                    // triangles make the quad between. For i=1: (0,2,3) and (0,3,1).
                    int startI = i * 2 - 2;
                    MeshBuffer.AddTri(startI, startI + 2, startI + 3);
                    MeshBuffer.AddTri(startI, startI + 3, startI + 1);
                }

                MeshBuffer.SetMeshProps(RenderObject.Mesh);
                MeshBuffer.Reset();
            }
        }

        void AddPointVerts(int i, Vector3 forward)
        {
            // Age runs from 0 for a new point to 1 at MaxAge and picks the width from WidthCurve;
            // the two vertices sit half that width either side along forward cross normal.
            var age = (Time.time - Points[i].CreatedTs) / Conf.MaxAge;
            var width = Conf.WidthCurve.Evaluate(age);

            var right = Vector3.Cross(forward, Points[i].Normal).normalized * (width / 2f);
            Debug.DrawLine(Points[i].Position, Points[i].Position + right, Color.red, 1f, false);
            Debug.DrawLine(Points[i].Position, Points[i].Position - right, Color.red, 1f, false);

            MeshBuffer.AddVert(Points[i].Position + right, Points[i].Normal, Vector2.zero);
            MeshBuffer.AddVert(Points[i].Position - right, Points[i].Normal, Vector2.zero);
        }
    }
}
