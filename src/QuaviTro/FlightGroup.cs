/*
 * Runs waves of hostile spawns from a FlightGroupConf. Init resets to the first wave and draws
 * spawn targets; each Tick spawns up to one hostile per entry until its target is met;
 * HostileKilled credits kills, and once IsWaveComplete holds, StartNextWave advances. After the
 * last wave it wraps to the first and raises the cycle, which adds one to both ends of every
 * entry's spawn range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaviTro
{
    public class FlightGroup
    {
        private FlightGroupConf Conf;
        private int CycleIdx;
        private int CurWaveIdx;

        /// <summary>
        /// Per-entry tally; index i matches Entries[i] of the current wave, which Tick relies on to
        /// pick the prefab.
        /// </summary>
        private class SpawnKillState
        {
            public HostileKind Kind;
            public int ToSpawnCount;
            public int SpawnedCount;
            public int KilledCount;
        }

        private readonly List<SpawnKillState> SpawnKillStates;

        public bool IsWaveComplete 
        {
            get 
            {
                // True only when every entry has seen as many kills as it planned spawns; a wave
                // with no entries counts as complete.
                for(int i = 0; i < SpawnKillStates.Count; i++)
                {
                    if (SpawnKillStates[i].KilledCount < SpawnKillStates[i].ToSpawnCount)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// One-based count across cycles: with 3 waves, cycle 1 and index 0 give 1*3+0+1 = 4.
        /// </summary>
        public int CurWaveNumber { get { return CycleIdx * Conf.WaveConfs.Length + CurWaveIdx + 1; } }

        public FlightGroup()
        {
            SpawnKillStates = new List<SpawnKillState>();
        }

        public void Init(FlightGroupConf conf)
        {
            Conf = conf;
            CurWaveIdx = 0;
            CycleIdx = 0;
            InitWaveSpawnKillCounts();
        }

        public void Tick(float time)
        {
            if (CurWaveIdx >= Conf.WaveConfs.Length)
                return;

            FGWaveConf curWaveConf = Conf.WaveConfs[CurWaveIdx];
            for(int i = 0; i < SpawnKillStates.Count; i++)
            {
                // Spawns at most one hostile per entry per call, so an entry planning 5 needs five
                // ticks.
                if (SpawnKillStates[i].SpawnedCount < SpawnKillStates[i].ToSpawnCount)
                {
                    var avatarPos = NomadGame.S.Avatar.transform.position;
                    var randomPos2 = Rand.On_Disc(100f, 150f);
                    // Offset from the avatar on the z=0 plane; the rotation points the new
                    // hostile's forward at the avatar with Vector3.back as up.
                    var randomPos3 = new Vector3(randomPos2.x + avatarPos.x, randomPos2.y + avatarPos.y, 0f);
                    var hostile = curWaveConf.Entries[i].HostilePrefab;
                    Brood<Hostile>.Spawn(hostile, randomPos3, Quaternion.LookRotation(avatarPos - randomPos3, Vector3.back)).Init();
                    SpawnKillStates[i].SpawnedCount++;
                }
            }
        }

        public void StartNextWave()
        {
            // Past the last wave, wrap to the first and start a new cycle instead of running off
            // the array.
            if (CurWaveIdx + 1 >= Conf.WaveConfs.Length)
            {
                CurWaveIdx = 0;
                CycleIdx++;
            }
            else
            {
                CurWaveIdx++;
            }

            InitWaveSpawnKillCounts();
        }

        public void InitWaveSpawnKillCounts()
        {
            SpawnKillStates.Clear();
            FGWaveConf curWaveConf = Conf.WaveConfs[CurWaveIdx];
            for (int i = 0; i < curWaveConf.Entries.Length; i++)
            {
                // Random.Range with ints excludes its maximum, hence the +1; min 2, max 4 in cycle
                // 1 gives 3 to 5.
                var minSpawn = curWaveConf.Entries[i].MinSpawnCount + CycleIdx;
                var maxSpawn = curWaveConf.Entries[i].MaxSpawnCount + CycleIdx;
                SpawnKillStates.Add(new SpawnKillState
                {
                    Kind = curWaveConf.Entries[i].HostilePrefab.Conf.Kind,
                    ToSpawnCount = Random.Range(minSpawn, maxSpawn + 1),
                });
            }
        }

        /// <summary>
        /// Credits the first entry of the same kind that is still short of its target, so two
        /// entries sharing a kind fill in turn.
        /// </summary>
        public void HostileKilled(Hostile hostile)
        {
            for(int i = 0; i < SpawnKillStates.Count; i++)
            {
                if(SpawnKillStates[i].Kind == hostile.Conf.Kind && SpawnKillStates[i].KilledCount < SpawnKillStates[i].ToSpawnCount)
                {
                    SpawnKillStates[i].KilledCount++;
                    break;
                }
            }
        }
    }
}
