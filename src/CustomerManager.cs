/*
 * Runs customer spawning for the scene. StartWorking collects spawn locators, seats an initial
 * random batch and starts a coroutine. Every five seconds, that coroutine spawns a group once the
 * spawn period has elapsed. CalculateCustomerLimit caps the group size using the active-customer
 * limit, the free chairs and the free groups. Each spawned group shares one table and one sit
 * duration. Cutscene and skin-selection signals pause and resume spawning, and DestroyCustomer
 * keeps the active list and the group busy counts in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Zenject;
using System.Linq;

public class CustomerManager : MonoBehaviour {

    [Inject]
    private CharacterManager characterManager;
    [Inject]
    private CutsceneSignal cutsceneSignal;
    [Inject]
    private SkinSelectionSignal skinSelectionSignal;
    [Inject]
    private LocatorLoader locatorLoader;
    [Inject]
    private SeatingManager seatingManager;
    [Inject]
    private CustomerGroupManager customerGroupManager;
    [Inject]
    private CharacterInfoManager characterInfoManager;

    /// <summary>
    /// Holds every customer created by SpawnCustomer until DestroyCustomer removes it; its count
    /// drives both the soft limit and the spawn period.
    /// </summary>
    private List<CharacterControl> _activeCustomers = new List<CharacterControl>();
    private List<MapLocatorGroupComponent> _spawnPoints = new List<MapLocatorGroupComponent>();
    /// <summary>
    /// With these values there are at most 4 active customers and 0 or 1 initial sitters, because
    /// int Random.Range excludes the max. The sit duration is 30, and spawn periods are kept
    /// between 10 and 119.
    /// </summary>
    private CustomerSpawnParameters _parameters = new CustomerSpawnParameters(maxCustomer: 4,
                                                                              initialSittingCustomerMin: 0,
                                                                              initialSittingCustomerMax: 2,
                                                                              sitDurationMin: 30,
                                                                              sitDurationMax: 30,
                                                                              spawnMultiplierMin: 25,
                                                                              spawnMultiplierMax: 35,
                                                                              spawnPeriodMax: 120);

    /// <summary>
    /// Suffix appended to each created character name; it increases on every spawn so instance
    /// names differ.
    /// </summary>
    private int _index;

    private bool _started;
    private bool _paused;

    /// <summary>
    /// While this is false, every GetSpawnPeriod call rolls a fresh period. A spawn sets it true,
    /// which freezes the last rolled value until Pause or Resume clears it.
    /// </summary>
    private bool _spawnPeriodValid;
    /// <summary>
    /// Holds the Time.timeSinceLevelLoad of the last spawn, start or pause; the next timed spawn
    /// waits until this plus the spawn period.
    /// </summary>
    private float _lastSpawnTime;

    private float _spawnPeriod;


    /// <summary>
    /// Signals are subscribed here and released in OnDestroy.
    /// </summary>
    private void Start() {
        cutsceneSignal.Listen(OnCutscene);
        skinSelectionSignal.Listen(OnSkinSelection);
    }

    public void StartWorking() {

        // Locator groups of the AI spawn type; SpawnCustomer picks one at random for each
        // customer.
        _spawnPoints = locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);

        // Create initial sitting customers
        CreateInitialSittingCustomers();

        // Starting the timer here makes the first timed spawn wait a full period after the initial
        // seating.
        _lastSpawnTime = Time.timeSinceLevelLoad;

        StartCoroutine(SpawnSequencer());

        _started = true;
    }

    private void CreateInitialSittingCustomers() {

        // With parameters 0 and 2, the max-exclusive int Random.Range yields 0 or 1 customers.
        var customerCount = Random.Range(_parameters.InitialSittingCustomerMin, _parameters.InitialSittingCustomerMax);

        while (customerCount > 0) {

            // Passing the remaining count as a cap keeps each chosen group within what is left of
            // the batch.
            var customerLimit = CalculateCustomerLimit(customerCount);
            if (customerLimit > 0) {

                // The size cap is drawn from 1 to customerLimit-1, because Range is max-exclusive;
                // Range(1,1) returns 1. With a limit of 3, the cap is 1 or 2.
                var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(Random.Range(1, customerLimit));
                // Subtracting a whole group may take the count below zero, which also ends the
                // loop.
                customerCount -= customerGroup.Customers.Count;

                SpawnCustomerGroup(customerGroup, true);

            }
            else {

                // With no room, chairs or free groups left, the loop stops instead of spinning.
                break;

            }
        }
    }

    public void ForceSpawnCustomerGroup(bool isSitting) {

        // The active-customer cap is skipped here, so only chairs and free groups bound the size.
        var customerLimit = CalculateCustomerLimit(useSoftLimit: false);
        if (customerLimit > 0) {

            var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(customerLimit);
            SpawnCustomerGroup(customerGroup, isSitting);

            // Resetting the timer and freezing the period stops the sequencer from spawning again
            // right away.
            _lastSpawnTime = Time.timeSinceLevelLoad;
            _spawnPeriodValid = true;

        }
        else {

            Debug.Log("Cannot force spawn customer limit is zero.");

        }
    }

    private IEnumerator SpawnSequencer() {
        while (true) {

            // The check runs every five seconds, so a spawn can come up to five seconds after the
            // period ends. While paused, GetSpawnPeriod is not called at all.
            if ((!_paused) && (Time.timeSinceLevelLoad > (_lastSpawnTime + GetSpawnPeriod()))) {

                var customerLimit = CalculateCustomerLimit();
                // When no group fits, the timer is left as it is and the check repeats on the next
                // pass.
                if (customerLimit > 0) {

                    var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(customerLimit);
                    SpawnCustomerGroup(customerGroup);

                    _lastSpawnTime = Time.timeSinceLevelLoad;
                    _spawnPeriodValid = true;

                }
            }

            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Group size that can spawn now: the minimum of remaining headroom, largest suitable chair
    /// count, the caller's cap, and the largest free group within those. Example: 4 max, 3 active,
    /// 4 chairs and free groups of 1 and 3 gives 1.
    /// </summary>
    public int CalculateCustomerLimit(int additionalLimit = int.MaxValue, bool useSoftLimit = true) {

        // Once MaxCustomer customers are active, the soft limit is zero or negative, so the result
        // is non-positive and callers skip spawning.
        var softLimit = useSoftLimit ? _parameters.MaxCustomer - _activeCustomers.Count : int.MaxValue;
        var maxSuitableChairCount = seatingManager.GetMaxSuitableChairCountForGroups();
        // The group lookup is capped first, so the largest free group it returns already fits the
        // other bounds.
        var maxAvailableCustomerGroup = customerGroupManager.GetMaxAvailableCustomerGroup(Mathf.Min(softLimit, maxSuitableChairCount, additionalLimit));

        return Mathf.Min(softLimit, maxSuitableChairCount, maxAvailableCustomerGroup, additionalLimit);
    }

    public void Pause() {

        Debug.Log("CustomerManager Pause.");

        // The timer is measured from the pause start, so time spent paused counts toward the next
        // spawn after Resume.
        _spawnPeriodValid = false;

        _lastSpawnTime = Time.timeSinceLevelLoad;
        _paused = true;
    }

    public void Resume() {

        Debug.Log("CustomerManager Resume.");

        // Resume only rerolls the period; the timer still counts from the moment Pause was called.
        _spawnPeriodValid = false;
        _paused = false;
    }

    private void OnCutscene(bool cutsceneRunning) {

        if (cutsceneRunning) {

            Pause();

        }
        else {

            Resume();

        }
    }

    private void OnSkinSelection(bool isInSelectionMode, bool isCutsceneRunning) {

        // While a cutscene runs, skin-selection changes are ignored and OnCutscene alone decides
        // pausing.
        if (!isCutsceneRunning) {

            if (isInSelectionMode) {

                Pause();

            }
            else {

                Resume();

            }
        }
    }

    private void SpawnCustomerGroup(CustomerGroup customerGroup, bool isSitting = false) {

        // One table is chosen for the whole group and given its sit duration before any member
        // spawns.
        var spawnTable = seatingManager.GetSuitableTableFor(customerGroup.Customers.Count);
        spawnTable.SetSitDuration(GenerateSitDuration());

        foreach (var customer in customerGroup.Customers) {

            SpawnCustomer(customer, isSitting, spawnTable);

        }    

        Debug.Log($"CustomerManager spawned {customerGroup} customer for table {spawnTable}");
    }

    private void SpawnCustomer(int characterId, bool isSitting, Table table) {

        // Character info is keyed by the id as a string; its TemplateName serves as the template
        // and as the base of the instance name.
        var characterName = characterInfoManager.GetCharacterById(characterId.ToString()).TemplateName;
        var newCustomer = characterManager.CreateCharacter(characterName + _index, characterName);
        // Each customer is placed at the first child of a randomly chosen spawn locator group.
        var spawnPoint = _spawnPoints.GetRandomElement().transform.GetChild(0).transform;

        newCustomer.SetPosition(spawnPoint.position, spawnPoint.eulerAngles);

        _activeCustomers.Add(newCustomer);

        _index++;

        // CustomerAI is initialised after positioning, with the sitting flag and the table shared
        // by the group.
        newCustomer.GetComponent<CustomerAI>().Init(isSitting, table);

        // Marks this id busy, so groups that contain it are not offered again until it is
        // destroyed.
        customerGroupManager.OnCustomerSpawned(characterId);
    }

    public float GetSpawnPeriod() {

        // The base period is the active count times a multiplier from 25 to 34. For example, 2
        // customers and a multiplier of 30 give 60 seconds. With no customers the base is 0, which
        // the lower clamp replaces.
        if (!_spawnPeriodValid) {

            // Get Random sec
            _spawnPeriod = _activeCustomers.Count * Random.Range(_parameters.SpawnMultiplierMin, _parameters.SpawnMultiplierMax);

            // SpawnPeriodMaxSalt is -20 for a max of 120, so periods above 120 are redrawn from
            // 100 to 119.
            if (_spawnPeriod > _parameters.SpawnPeriodMax) {

                _spawnPeriod = Random.Range(_parameters.SpawnPeriodMax + _parameters.SpawnPeriodMaxSalt, _parameters.SpawnPeriodMax);

            }
            else if(_spawnPeriod < _parameters.SpawnPeriodMin) {

                // Periods below 10 are redrawn from 10 to 19, since both bounds are 10 and Range
                // excludes the max.
                _spawnPeriod = Random.Range(_parameters.SpawnPeriodMin, _parameters.SpawnPeriodMinSalt + _parameters.SpawnPeriodMin);

            }
        }

        return _spawnPeriod;
    }

    public float GenerateSitDuration() {

        // With min and max both 30, int Random.Range returns 30.
        return Random.Range(_parameters.SitDurationMin, _parameters.SitDurationMax);

    }

    /// <summary>
    /// CharacterPanelId must match the id passed to OnCustomerSpawned, or that id's group stays
    /// busy.
    /// </summary>
    public void DestroyCustomer(CharacterControl character) {

        _activeCustomers.Remove(character);
        customerGroupManager.OnCustomerDestroyed(character.CharacterPanelId);
        characterManager.DestroyCharacter(character.name);

    }

    private void OnDestroy() {
        skinSelectionSignal.Unlisten(OnSkinSelection);
        cutsceneSignal.Unlisten(OnCutscene);
    }

    [ContextMenu("DestroyAllCustomers")]
    public void DestroyAllCustomers() {
        // Iterates backwards because DestroyCustomer removes each item from _activeCustomers.
        for (var index = _activeCustomers.Count - 1; index >= 0; --index) {
            DestroyCustomer(_activeCustomers[index]);
        }
    }

    [ContextMenu("ForceSpawnCustomerGroupSitting")]
    private void DebugForceSpawnCustomerGroup() {
        ForceSpawnCustomerGroup(true);
    }
}

/// <summary>
/// Read-only spawn tuning; spawn periods are in seconds, because they are compared against
/// Time.timeSinceLevelLoad.
/// </summary>
public class CustomerSpawnParameters {

    public readonly int MaxCustomer;

    public readonly int InitialSittingCustomerMin;

    public readonly int InitialSittingCustomerMax;

    public readonly int SitDurationMin;

    public readonly int SitDurationMax;

    public readonly int SpawnMultiplierMin;

    public readonly int SpawnMultiplierMax;

    public readonly int SpawnPeriodMax;

    /// <summary>
    /// Lower bound for spawn periods; shorter periods are redrawn between this value and this value
    /// plus SpawnPeriodMinSalt.
    /// </summary>
    public readonly int SpawnPeriodMin = 10;

    public readonly int SpawnPeriodMinSalt = 10;

    public readonly int SpawnPeriodMaxSalt;

    public CustomerSpawnParameters(int maxCustomer,
                                   int initialSittingCustomerMin,
                                   int initialSittingCustomerMax,
                                   int sitDurationMin,
                                   int sitDurationMax,
                                   int spawnMultiplierMin,
                                   int spawnMultiplierMax,
                                   int spawnPeriodMax) {

        MaxCustomer = maxCustomer;

        InitialSittingCustomerMin = initialSittingCustomerMin;
        InitialSittingCustomerMax = initialSittingCustomerMax;
        
        SitDurationMin = sitDurationMin;
        SitDurationMax = sitDurationMax;
        
        SpawnMultiplierMin = spawnMultiplierMin; 
        SpawnMultiplierMax = spawnMultiplierMax;
        
        SpawnPeriodMax = spawnPeriodMax;
        // Produces a negative offset: for 120, 120*0.83 = 99.6, minus 120 = -20.4, truncated to
        // -20. This gives a redraw floor of 100.
        SpawnPeriodMaxSalt = (int)((spawnPeriodMax * 0.83f) - SpawnPeriodMax);

    }
}
