/*
 * Releases agents into the scene in small groups from fixed entrance positions, keeping the number
 * active at or below maxTotalAgents. Update counts a timer down and calls createAgent, which
 * reactivates an agent returned through recycle or else instantiates the prefab. Between groups
 * the timer resets to the current spawn rate (halved at peak hour), and within a group it resets
 * to a short gap. The rate is a delay in seconds that shrinks each day while happiness is
 * non-negative and halves during a sporting event. Only its daily base value is saved.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns agents from entrances at random intervals, bounded by maximum amounts.
/// </summary>
public class Spawner : MonoBehaviour, TimeController.Listener {

    /// <summary>
    /// PlayerPrefs key under which Save stores the daily base rate; the sporting-event halving is
    /// not stored and Load reapplies it.
    /// </summary>
    public const string SAVE_KEY = "Spawner.rate";

    // INSPECTOR VARIABLES
    public int maxTotalAgents = 0;
    public GameObject[] entrances = null;
    public GameObject agentPrefab = null;

    /// <summary>
    /// Seconds until the next spawn attempt; it only counts down while spawning is allowed, so the
    /// first agent appears after three such seconds.
    /// </summary>
    private float _timer = 3.0f;
    /// <summary>
    /// Seconds between groups currently in use: savedRate, or half of it during a sporting event.
    /// </summary>
    public float _spawnRate = INITIAL_SPAWN_RATE;
    /// <summary>
    /// Base rate that shrinks daily and is persisted; the sporting-event and load paths derive
    /// _spawnRate from it.
    /// </summary>
    private float savedRate = INITIAL_SPAWN_RATE;
    private const float SPAWN_TIME = 0.3f;
    private const int MAX_AGENTS_PER_GROUP = 3;
    private const float INITIAL_SPAWN_RATE = 15.0f;
    private const float DAILY_RATE_IMPROVEMENT = 3.0f;
    private const float MIN_RATE = 4.0f;
    private Vector3[] _spawnpoints = null;
    /// <summary>
    /// Agents left in the current group; createAgent lowers it only on a successful spawn, so a
    /// blocked entrance retries the same group member.
    /// </summary>
    public int _agentsToSpawn = 0;
    private bool _enabled = false;
    private bool sportingEvent = false;
    /// <summary>
    /// Number of active agents; recycle lowers it, so pooled agents count against maxTotalAgents
    /// only while active.
    /// </summary>
    private int _spawned = 0;
    private int _spawnpoint = 0;
    private Queue<SpawnableAI> _pool = new Queue<SpawnableAI>();
    public bool peakHour = false;
    /// <summary>
    /// Overlap mask covering every layer except two, used by createAgent to detect something
    /// already standing on the entrance.
    /// </summary>
    private LayerMask spawnMask = ~( (1<<19) + (1<<25));

	/// <summary>
    /// Static, singleton access to this object.
    /// </summary>
	private static Spawner _instance = null;
	public static Spawner instance {
        get {
            return _instance;
        }
	}

    private void Awake() {
        if (_instance == null) {
            _instance = this;
        }
        else {
            if (UnityEngine.Debug.isDebugBuild)
                UnityEngine.Debug.LogWarning(
                "An instance of Spawner already exists on " +
                instance.gameObject.name + ", destroying this one.",
                this);
            // Only this component is removed; the first Spawner stays the instance.
            Destroy(this);
        }
    }

    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    private void Start() {
        // Spawning stays off unless every check below passes, and on failure no time listener is
        // registered, so day changes never reach this spawner.
        _enabled = false;

        if (maxTotalAgents <= 0) {
            print("0 agents to spawn");
            return;
        }
        else if (entrances.Length <= 0) {
            print("No entrances");
            return;
        }
        else if ((agentPrefab.GetComponent<SpawnableAI>() == null)) {
            print("AI is not spawnable");
            return;
        }

        _enabled = true;

        // Must run before Update indexes _spawnpoints; it also destroys the entrance objects.
        initSpawnpoints();

        TimeController.instance.addListener(this);
    }

	/// <summary>
    /// Primary, update loop.
    /// Ticks down the spawn timer.
    /// </summary>
	public void Update () {
		if (_enabled) {
            if (PointOfInterestManager.instance.isMinimumSpawnRequirementsMet()) {
                if (_spawned < maxTotalAgents) {
                    _timer -= Time.deltaTime;
                    if (_timer <= 0) {
                        createAgent();

                        // Group finished, so pick the next group's size and entrance. Integer
                        // Random.Range excludes the upper bound, so with 10 agents still allowed
                        // the size is 1 or 2. On the very first spawn _agentsToSpawn goes from 0
                        // to -1, which also lands here.
                        if (_agentsToSpawn <= 0) {
                            _agentsToSpawn = Random.Range(1, Mathf.Min(maxTotalAgents - _spawned, MAX_AGENTS_PER_GROUP));
                            _spawnpoint = Random.Range(0, _spawnpoints.Length);
                            _timer = _spawnRate;
                            if (peakHour) {
                                _timer /= 2;
                            }
                        } else {
                            // The next member of the same group follows after SPAWN_TIME; the same
                            // gap is used to retry when the entrance was blocked.
                            _timer = SPAWN_TIME;
                        }
                    }

                }
            }
		}
	}

    /// <summary>
    /// Deactivate and enqueue an agent.
    /// </summary>
    public void recycle(SpawnableAI ai) {
        // The agent waits in the pool, and createAgent reactivates pooled agents before
        // instantiating any new prefab copy.
        ai.gameObject.SetActive(false);
        _spawned--;
        _pool.Enqueue(ai);
    }

    public Vector3[] getSpawnpoints() {
        // Builds the cache on first call, so callers get the same array whatever the call order.
        initSpawnpoints();
        return _spawnpoints;
    }

    public void notifyTimeStateChange(TimeController.State timeState) {
        switch(timeState) {
            case TimeController.State.MORNING_PEAK:
            case TimeController.State.EVENING_PEAK:
                {
                    // Peak hour halves the wait between groups only once the PEAK_HOUR research is
                    // done.
                    peakHour = ResearchController.instance.isResearched(ResearchController.Tech.PEAK_HOUR);
                    break;
                }
            case TimeController.State.NOON:
            case TimeController.State.EVENING:
                {
                    peakHour = false;
                    break;
                }
            case TimeController.State.BETWEEN_DAYS:
                {
                    int happiness = HappinessController.instance.happiness;
                    // Each day with non-negative happiness shortens the base by 3 seconds, clamped
                    // at MIN_RATE: 15, 12, 9, 6, 4, then unchanged.
                    if (savedRate > MIN_RATE && happiness >= 0) {
                        savedRate = Mathf.Max(savedRate - DAILY_RATE_IMPROVEMENT, MIN_RATE);
                        if (sportingEvent) {
                            _spawnRate = savedRate / 2;
                        } else {
                            _spawnRate = savedRate;
                        }
                    }
                    break;
                }
            default: break;
        }
    }

    private void createAgent() {
        if (_enabled) {

            // Check if there is an agent already in the way.
            Collider[] initial = Physics.OverlapSphere(
                _spawnpoints[_spawnpoint], 0.49f, spawnMask);

            // If anything overlaps the entrance, nothing spawns and all counters stay unchanged.
            if (initial.Length <= 0) {
                SpawnableAI ai = null;

                if (_pool.Count > 0) {
                    ai = _pool.Dequeue();
                    ai.gameObject.SetActive(true);
                    ai.gameObject.transform.position = _spawnpoints[_spawnpoint];
                } else {
                    // The pool is empty here, so this only compares _spawned with the limit; the
                    // same sum numbers the new agent's name.
                    if (_pool.Count + _spawned < maxTotalAgents) {
                        GameObject go = (GameObject)Object.Instantiate(agentPrefab,
                                                            _spawnpoints[_spawnpoint],
                                                            Quaternion.identity);
                        go.name = "Agent " + (_pool.Count + _spawned).ToString();
                        ai = go.GetComponent<SpawnableAI>();
                    }
                }

                if (ai != null) {
                    ai.spawn();
                    _spawned++;
                    _agentsToSpawn--;
                }
            }
        }
    }

    private void initSpawnpoints() {
        // Runs once: positions are copied, the entrance objects are destroyed and the array is
        // cleared, so later calls reuse the cache.
        if (_spawnpoints == null) {
            _spawnpoints = new Vector3[entrances.Length];
            for (int i = 0; i < entrances.Length; i++) {
                _spawnpoints[i] = entrances[i].transform.position;
                Destroy(entrances[i]);
            }
            entrances = null;
        }
    }

    /// <summary>
    /// Applies the new rate at once; the flag is kept so the daily update and Load keep the
    /// halving.
    /// </summary>
    public void UpdateSportingEvent(bool sporting) {
        if (sporting) {
            _spawnRate = savedRate / 2;
        } else {
            _spawnRate = savedRate;
        }
        sportingEvent = sporting;
    }

    public void Save() {
        PlayerPrefs.SetFloat(SAVE_KEY, savedRate);
    }

    public void Load() {
        // Without a saved value the base falls back to INITIAL_SPAWN_RATE.
        savedRate = PlayerPrefs.GetFloat(SAVE_KEY, INITIAL_SPAWN_RATE);
        if (sportingEvent) {
            _spawnRate = savedRate / 2;
        } else {
            _spawnRate = savedRate;
        }
    }
}
