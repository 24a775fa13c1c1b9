/*
 * Enemy ship driven by a Hostile_Brain and pooled through Brood<Hostile>. Static helpers run AI
 * and movement for every instance and find live hostiles in a cone. Init must run after spawning,
 * since Tick and AIUpdate use the body and brain it sets up; AIUpdate has the brain decide, Tick
 * turns its steer force and trigger into rotation, velocity and fire. Inflict lowers health and on
 * death reports the kill, plays effects and despawns; OnEnable and OnDisable attach and release
 * trails and off-screen tracking per reuse.
 */
using TMPro;
using UnityEngine;

namespace QuaviTro
{
    public class Hostile : BroodBehaviour
    {
        public static int HostileCount { get { return Brood<Hostile>.Instances.Count; } }

        public static void AIUpdateAll(float time)
        {
            var instances = Brood<Hostile>.Instances;
            // Walks from the end, so the loop stays valid if an instance leaves the list while it
            // is updated; dead ones are skipped.
            for (int i = instances.Count - 1; i >= 0; i--)
            {
                if (instances[i].Alive)
                    instances[i].AIUpdate(time);
            }
        }

        public static void TickAll(float time, float delta_time)
        {
            var instances = Brood<Hostile>.Instances;
            for (int i = instances.Count - 1; i >= 0; i--)
            {
                instances[i].Tick(time, delta_time);
            }
        }

        /// <summary>
        /// Fills finds with live hostiles within radius of origin and within half of arcDeg from
        /// forward, stopping once the array is full, and returns how many were written. An arcDeg
        /// of 60 accepts those up to 30 degrees off forward; squared distances avoid a square root.
        /// </summary>
        public static int FindAllInCone(Hostile[] finds, Vector3 origin, Vector3 forward, float arcDeg, float radius)
        {
            int numFound = 0;
            var instances = Brood<Hostile>.Instances;
            for (int i = 0; i < instances.Count && numFound < finds.Length; i++)
            {
                var hostile = instances[i];
                if (!hostile.Alive)
                    continue;
                var relativeDir = hostile.T.position - origin;

                var inRange = relativeDir.sqrMagnitude <= radius * radius;
                if (!inRange)
                    continue;

                var inCone = Vector3.Angle(forward, relativeDir) <= arcDeg / 2f;
                if (!inCone)
                    continue;

                finds[numFound++] = hostile;
            }

            return numFound;
        }

        public HostileConf Conf;

        [SerializeField]
        private CameraCapo CameraCapo;
        [SerializeField]
        private AWeapon Weapon;
        [SerializeField]
        private TMP_Text AIActionText;
        [SerializeField]
        private TMP_Text AIAvoidText;

        private float Health;

        private float LastFireTS;
        private float BurstStartTS;

        [System.NonSerialized]
        public Transform T;
        private Rigidbody Rb;

        [SerializeField]
        private Transform[] TrailPositions; // Crude multiple type thrusters..
        private MechDamageFX DamageFx;

        //AI:
        private Hostile_Brain Brain;

        private float CurrentSpeed;
        /// <summary>
        /// Clockwise from up in degrees, so 90 faces +x; Tick turns it and builds the rotation from
        /// it.
        /// </summary>
        private float FacingDeg;
        private float CurrentRoll;
        public bool Alive;

        private void Awake()
        {
            T = GetComponent<Transform>();
        }

        private ActionType LastActionType;
        private Transform LastAvoid;

        void OnEnable()
        {
            NomadGame.S.OffScreenTracker.AddTracked(transform);

            // The array is made once from TrailPositions and reused; each enable spawns a fresh
            // trail per position, parented locally to this ship.
            if(Trails == null)
            {
                Trails = new OffsetTrail[TrailPositions.Length];
            }
            for(int i = 0; i < TrailPositions.Length; i++)
            {
                Trails[i] = GOPool.Spawn<OffsetTrail>(Conf.TrailPrefab, TrailPositions[i].localPosition, TrailPositions[i].localRotation, transform, worldPosStays:false);
                Trails[i].Begin();
            }
        }

        void OnDisable()
        {
            if (NomadGame.S != null)
                NomadGame.S.OffScreenTracker.RemoveTracked(transform);
            if(DamageFx != null)
            {
                DamageFx.FinishImmediatly();
                DamageFx = null;
            }
            // Expects OnEnable to have created Trails. Entries still set are pooled at once; Die
            // nulls the ones it detached so they are left to fade.
            for(int i = 0; i < Trails.Length; i++)
            {
                if(Trails[i] != null)
                {
                    Trails[i].FinishImmediatly();
                    Trails[i] = null;
                }
            }
        }

        private OffsetTrail[] Trails;

        public void Init()
        {
            // Rigidbody and brain are cached on first Init and kept across pooled reuse; only
            // their state is reset.
            if(Rb == null)
            {
                Rb = GetComponent<Rigidbody>();
            }
            if (Brain == null)
            {
                Brain = new Hostile_Brain(Conf.brain_conf, Rb);
            }

            Alive = true;
            Brain.Reset();
            SetActionDebugText(Brain.ActionType);
            Health = Conf.initial_health;
            // Tick never changes CurrentSpeed, so hostiles fly at this constant speed and only
            // turn.
            CurrentSpeed = Brain.Conf.max_speed;
            // The heading the spawn gave it, clockwise from up like Tick's.
            FacingDeg = -Vector2.SignedAngle(Vector2.up, transform.forward);
            CurrentRoll = 0f;
        }

        void AIUpdate(float time)
        {
            // Reset clears the target, so each spawn picks up the avatar's body here before the
            // brain, which needs a target, ticks.
            if(Brain.TargetBody == null)
            {
                Brain.TargetBody = NomadGame.S.Avatar.Rb;
            }
            Brain.Tick(time);

            if(LastActionType != Brain.ActionType)
            {
                SetActionDebugText(Brain.ActionType);
            }
            if(LastAvoid != Brain.Avoiding)
            {
                SetAvoidDebugText(Brain.Avoiding);
            }
        }

        void SetActionDebugText(ActionType type)
        {
            LastActionType = type;
        }

        void SetAvoidDebugText(Transform avoid)
        {
            LastAvoid = avoid;
        }

        private void Tick(float time, float deltaTime)
        {
            var pos = Rb.position;
            if(pos.z != 0f)
            {
                Rb.position = new Vector3(pos.x, pos.y, 0f);
            }

            //Weapon trigger?
            bool shouldFire = false;
            // Bursts: fire while within BurstDuration of BurstStartTS, hold through BurstPause,
            // then the next call after that restarts the burst. With 1 s each and a start at 0, it
            // fires before t=1, holds until t=2, then begins again.
            if (Brain.TriggerMainWeapon)
            {
                if(time < BurstStartTS + Conf.BurstDuration)
                {
                    shouldFire = true;
                }
                else if(time > BurstStartTS + Conf.BurstDuration + Conf.BurstPause)
                {
                    shouldFire = true;
                    BurstStartTS = time;
                }
            }
            Weapon.Tick(time, deltaTime, shouldFire);

            //Steer..
            var delta_rotation = deltaTime * Brain.Conf.turn_dps;

            float curTurn = 0f;
            if(Brain.SteerForce.sqrMagnitude > 0f)
            {
                // Heading as a unit vector: FacingDeg 0 gives (0,1), 90 gives (1,0). The signed
                // angle is negated to clockwise and clamped to this frame's allowance, e.g. 90 dps
                // at 0.02 s caps it at 1.8 degrees.
                Vector2 currentLookDir = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (-FacingDeg + 90f)), Mathf.Sin(Mathf.Deg2Rad * (-FacingDeg + 90f)));
                Vector2 targetLookDir = new Vector2(Brain.SteerForce.x, Brain.SteerForce.y);
                curTurn = Mathf.Clamp(-Vector2.SignedAngle(currentLookDir, targetLookDir), -delta_rotation, delta_rotation);
                FacingDeg += curTurn;
            }

            {
                // Banks in proportion to how hard it turned: a full-rate clockwise turn gives
                // -max_roll, no turn eases back to level.
                var targetRollD = -Brain.Conf.max_roll * (curTurn / delta_rotation);

                CurrentRoll = Brain.Conf.Lerp_Roll(CurrentRoll, targetRollD, deltaTime);

                var mainQ = Quaternion.Euler(0f, 0f, -FacingDeg);
                var rollQ = Quaternion.Euler(0f, CurrentRoll, 0f);

                Rb.rotation = mainQ * rollQ;
                // Velocity is set directly along the nose each tick, so the ship carries no drift
                // or momentum.
                Rb.velocity = transform.up * CurrentSpeed;
            }
        }

        public void Inflict(float amount, Team team, Damage_Kind kind)
        {
            if(!Alive)
            {
                return;
            }

            // Any hit that takes health to zero or below kills; otherwise the damage effect shows
            // the fraction lost, e.g. 3 of 4 health left gives 0.25.
            Health -= amount;
            if (Health <= 0f)
            {
                Die(team, kind);
            }
            else
            {
                if (DamageFx == null)
                {
                    DamageFx = GOPool.Spawn(Conf.pf_damage_fx, Vector3.zero, Quaternion.identity, transform, worldPosStays:false);
                    DamageFx.Begin();
                    DamageFx.SetDamage(1f - Health / Conf.initial_health);
                }
                else
                {
                    DamageFx.SetDamage(1f - Health / Conf.initial_health);
                }
            }
        }

        private void Die(Team killer_team, Damage_Kind kill_shot_kind)
        {
            NomadGame.S.HostileKilled(this, killer_team, kill_shot_kind);

            OneOffFX.Play(Conf.pf_death_fx, transform.position, transform.rotation);
            OneOffSndFx.Play(Conf.Pf_Death_SndFx, transform.position);

            if (DamageFx != null)
            {
                // Detached keeping world position and left to finish on their own, so damage
                // effects and trails outlive the despawned ship; clearing the references keeps
                // OnDisable from pooling them at once.
                DamageFx.transform.SetParent(null, true);
                DamageFx.Finish();
                DamageFx = null;
            }

            for(int i = 0; i < Trails.Length; i++)
            {
                if(Trails[i] != null)
                {
                    Trails[i].transform.SetParent(null, true);
                    Trails[i].Finish();
                    Trails[i] = null;
                }
            }

            CameraCapo.Bump(Conf.CameraBump);
            Alive = false;
            Brood<Hostile>.Despawn(this);
        }
    }
}
