/*
 * Steering brain for a hostile. Each Tick runs three steps in order: PickAction moves between seek
 * and flee by distance to the target, CalcSteerForce turns the chosen action into a force and adds
 * obstacle avoidance, and DecideTriggerState sets whether to fire. Hostile reads SteerForce,
 * TriggerMainWeapon and Avoiding afterwards; TargetBody must be set before Tick.
 */
using UnityEngine;

namespace QuaviTro
{
    public class Hostile_Brain
    {
        public readonly AI_Brain_Conf Conf;
        private readonly Rigidbody MyBody;

        //Out:
        public ActionType ActionType;

        public Vector3 SteerForce { get; private set; }

        public Rigidbody TargetBody;
        public Transform Avoiding;

        private float FleeStartTs;
        private float AvoidTargetAcquiredTs;

        public bool TriggerMainWeapon { get; private set; }

        private float WanderAngleRad = Mathf.PI * 0.5f;
        [SerializeField]
        private float AvoidStickyTime = 1f;

        public Hostile_Brain(AI_Brain_Conf conf, Rigidbody myBody)
        {
            Conf = conf;
            MyBody = myBody;
        }

        public void Reset()
        {
            ActionType = ActionType.Idle;
            SteerForce = Vector3.zero;
            TargetBody = null;
        }

        /// <summary>
        /// Idle and Wander switch straight to seek with avoidance. Seek turns to flee inside
        /// seek_to_flee_dist; flee returns to seek beyond flee_to_seek_dist or after MaxFleeTime,
        /// timed with Time.time. With 3 and 8, a ship 5 away keeps whichever it has.
        /// </summary>
        void PickAction()
        {
            if((ActionType & ActionType.Idle) == ActionType.Idle)
            {
                ActionType = ActionType.Seek | ActionType.Avoid;
                return;
            }
            else if ((ActionType & ActionType.Wander) == ActionType.Wander)
            {
                ActionType = ActionType.Seek | ActionType.Avoid;
                return;
            }
            //Should flee?
            if ((ActionType & ActionType.Seek) == ActionType.Seek)
            {
                var fleeDistance = Conf.seek_to_flee_dist;
                // Squared distances compare without a square root: 2.5 away gives 6.25 < 9, so it
                // flees.
                if ((TargetBody.position - MyBody.position).sqrMagnitude < fleeDistance * fleeDistance)
                {
                    ActionType = ActionType.Flee | ActionType.Avoid;
                    FleeStartTs = Time.time;
                    return;
                }
            }
            else if ((ActionType & ActionType.Flee) == ActionType.Flee)
            {
                var seekDistance = Conf.flee_to_seek_dist;
                var shouldSeek = (TargetBody.position - MyBody.position).sqrMagnitude > seekDistance * seekDistance;

                if (Time.time > FleeStartTs + Conf.MaxFleeTime || shouldSeek)
                {
                    ActionType = ActionType.Seek | ActionType.Avoid;
                }
            }
        }

        void CalcSteerForce()
        {
            SteerForce = Vector3.zero;
            // Only the first matching movement action applies; avoidance is then added on top.
            if((ActionType & ActionType.Seek) == ActionType.Seek)
            {
                SteerForce = AI_Steer_To_Dir_Force(TargetBody.position - MyBody.position);
            }
            else if((ActionType & ActionType.Flee) == ActionType.Flee)
            {
                SteerForce +=  AI_Steer_To_Dir_Force(MyBody.position - TargetBody.position);
            }
            else if((ActionType & ActionType.Pursue) == ActionType.Pursue)
            {
                // A time, not a distance: target distance over its assumed top speed, so 10 away
                // at 5 m/s aims 2 seconds ahead along its velocity.
                var predictDist = (TargetBody.position - MyBody.position).magnitude / Conf.pursue_target_max_speed_mps;
                var predictPosition = (TargetBody.position) + TargetBody.velocity * predictDist;
                SteerForce += AI_Steer_To_Dir_Force(predictPosition - MyBody.position);
            }
            else if((ActionType & ActionType.Evade) == ActionType.Evade)
            {
                var predictDist = (TargetBody.position - MyBody.position).magnitude / Conf.pursue_target_max_speed_mps;
                var predictPosition = (TargetBody.position) + TargetBody.velocity * predictDist;
                SteerForce += AI_Steer_To_Dir_Force(MyBody.position - predictPosition);
            }
            else if((ActionType & ActionType.Wander) == ActionType.Wander)
            {
                //Wander as a forward wandering point
                var maxAngleDelta = Conf.wander_angle_delta_rps;
                // Jitters the angle uniformly by up to half the delta either way (15 degrees at
                // PI/6), then wraps its size into [0, 2PI) keeping its sign.
                WanderAngleRad += Random.value * maxAngleDelta - maxAngleDelta / 2f;
                WanderAngleRad = Mathf.Repeat(Mathf.Abs(WanderAngleRad), Mathf.PI * 2f) * Mathf.Sign(WanderAngleRad);
                // Aims at a point on a circle of wander_target_radius centred
                // wander_target_distance ahead along the current velocity.
                var forwardPosition = MyBody.velocity.normalized * Conf.wander_target_distance;
                var circlePosition = new Vector3(Mathf.Cos(WanderAngleRad), Mathf.Sin(WanderAngleRad), 0f) * Conf.wander_target_radius;
                SteerForce = forwardPosition + circlePosition;
            }

            //Avoidance..
            var avoidForce = Vector3.zero;
            if ((ActionType & ActionType.Avoid) == ActionType.Avoid)
            {
                // An obstacle is kept for AvoidStickyTime after it is found; only then, or with
                // none held, is a new sphere cast made along the nose, which also hits triggers.
                if(Avoiding == null || Time.time >= AvoidTargetAcquiredTs + AvoidStickyTime)
                {
                    if(Physics.SphereCast(MyBody.position, Conf.AvoidCastRadius, MyBody.rotation * Vector3.up, out var hit, Conf.avoid_raycast_dist, Conf.avoid_mask.value, QueryTriggerInteraction.Collide))
                    {
                        Avoiding = hit.transform;
                        AvoidTargetAcquiredTs = Time.time;
                    }
                    else
                    {
                        Avoiding = null;
                    }
                }
                
                if(Avoiding != null)
                {
                    // Pushes sideways, away from the obstacle: the part of its offset across the
                    // nose, negated. Nose (0,1) and obstacle at (2,5) give (0,5)-(2,5) = (-2,0),
                    // to the left, scaled to avoid_force. An obstacle dead ahead gives zero and no
                    // push.
                    var avoidingRelative = Avoiding.position - MyBody.position;
                    var myUp = MyBody.rotation * Vector3.up;
                    var dot = Vector3.Dot(avoidingRelative, myUp);
                    avoidForce = (myUp * dot) - avoidingRelative;
                    avoidForce = avoidForce.normalized * Conf.avoid_force;
                }
            }
            else 
            {
                // Without the Avoid flag any held obstacle is dropped.
                Avoiding = null;
            }

            SteerForce += avoidForce;
        }

        void DecideTriggerState()
        {
            TriggerMainWeapon = false;
            // Fires only at an active target within fire_dist whose direction is within 60 degrees
            // of the nose (dot above 0.5).
            if(TargetBody != null && TargetBody.gameObject.activeSelf)
            {
                var dirToTarget = TargetBody.position - MyBody.position;
                var inFireDist = dirToTarget.sqrMagnitude <= Conf.fire_dist * Conf.fire_dist;

                if (inFireDist)
                {
                    var forward = MyBody.rotation * Vector3.up;

                    var headingToTarget = Vector3.Dot(dirToTarget.normalized, forward) > 0.5f;
                    if (headingToTarget)
                    {
                        TriggerMainWeapon = true;
                    }
                }
            }
        }

        public void Tick(float time)
        {
            PickAction();
            CalcSteerForce();
            DecideTriggerState();
        }

        private Vector3 AI_Steer_To_Dir_Force(Vector3 dir)
        {
            // Scales the direction to max_speed, caps it at max_steer, then divides by steer_mass;
            // the defaults give 5, 5, then 0.5. A zero direction yields zero force.
            return Vector3.ClampMagnitude(dir.normalized * Conf.max_speed, Conf.max_steer) / Conf.steer_mass;
        }
    }
}
