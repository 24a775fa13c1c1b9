/*
 * Counts shots, missile launches and hits for the player and for everyone else, plus the player's
 * kills split by cause, and derives hit rates from them. Callers report each event through the
 * matching method; Reset zeroes every counter.
 */
namespace QuaviTro
{
    public class GameStats
    {
        public int n_player_shots_fired;
        public int n_player_shots_hit;
        public int n_player_missiles_fired;
        public int n_player_missiles_hit;

        public int n_hostile_shots_fired;
        public int n_hostile_shots_hit;
        public int n_hostile_missiles_fired;
        public int n_hostile_missiles_hit;

        public int HostileKills_Total;
        public int HostileKills_Collision;
        public int HostileKills_Gun;
        public int HostileKills_Missile;
        public int HostileKills_Spread;

        /// <summary>
        /// Hits over shots fired, 0 when nothing was fired so there is no division by zero; 3 hits
        /// from 4 shots give 0.75.
        /// </summary>
        public float player_accuracy {  get { return n_player_shots_fired > 0 ? (float)n_player_shots_hit / n_player_shots_fired : 0; } }
        public float player_missile_accuracy { get { return n_player_missiles_fired > 0 ? (float)n_player_missiles_hit / n_player_missiles_fired : 0; } }

        /// <summary>
        /// Zeroes every counter, after which both accuracy properties read 0.
        /// </summary>
        public void Reset()
        {
            n_player_shots_fired = 0;
            n_player_shots_hit = 0;
            n_player_missiles_fired = 0;
            n_player_missiles_hit = 0;

            n_hostile_shots_fired = 0;
            n_hostile_shots_hit = 0;
            n_hostile_missiles_fired = 0;
            n_hostile_missiles_hit = 0;

            HostileKills_Total = 0;
            HostileKills_Collision = 0;
            HostileKills_Gun = 0;
            HostileKills_Missile = 0;
            HostileKills_Spread = 0;
        }

        public void Shot_Fired(Projectile projectile)
        {
            // Any team other than Player is tallied on the hostile side.
            if (projectile.Conf.Team == Team.Player) n_player_shots_fired++;
            else n_hostile_shots_fired++;
        }

        public void Missile_Fired(Missile missile)
        {
            if (missile.Conf.Team == Team.Player) n_player_missiles_fired++;
            else n_hostile_missiles_fired++;
        }

        public void Missile_Hit(Missile missile)
        {
            if (missile.Conf.Team == Team.Player) n_player_missiles_hit++;
            else n_hostile_missiles_hit++;
        }

        public void Shot_Hit(Projectile projectile)
        {
            if (projectile.Conf.Team == Team.Player) n_player_shots_hit++;
            else n_hostile_shots_hit++;
        }

        /// <summary>
        /// Counts only kills by the player. Impact is checked first, so a ramming kill is a
        /// collision kill whatever weapon is held; a weapon kind not listed here raises only the
        /// total.
        /// </summary>
        public void HostileKilled(Hostile hostile, Team killerTeam, Damage_Kind killShotKind, WeaponKind weaponKind)
        {
            if (killerTeam == Team.Player)
            {
                HostileKills_Total++;
                if (killShotKind == Damage_Kind.Impact)
                {
                    HostileKills_Collision++;
                }
                else if (weaponKind == WeaponKind.MachineGun)
                {
                    HostileKills_Gun++;
                }
                else if (weaponKind == WeaponKind.MissileLauncher)
                {
                    HostileKills_Missile++;
                }
                else if (weaponKind == WeaponKind.SpreadGun)
                {
                    HostileKills_Spread++;
                }
            }
        }
    }
}
