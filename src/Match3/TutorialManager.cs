/*
 * Keeps completed tutorials in the player data under one key, as a list of their enum names. It
 * initializes only once the data manager is ready.
 */
using com.calnero.managers;
using FluxCore.DataGenerator;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Which tutorials the player has completed, kept with the player's data.
    /// </summary>
    public class TutorialManager : BaseManager<TutorialManager>
    {
        private const string DataKey = "Tutorials";

        [Inject] private DataManager _dataManager;

        protected override bool CanInitialize()
        {
            return _dataManager.IsReady();
        }

        public bool IsTutorialComplete(TutorialDataType type)
        {
            // The names are compared as strings, so renaming an enum member drops its recorded
            // completion.
            return _dataManager.GetFluxData<TutorialProgressData>(DataKey).Completed.Contains(type.ToString());
        }

        public void CompleteTutorial(TutorialDataType type)
        {
            TutorialProgressData data = _dataManager.GetFluxData<TutorialProgressData>(DataKey);
            // A repeated completion changes nothing and makes no sync.
            if (!data.Completed.Contains(type.ToString()))
            {
                data.Completed.Add(type.ToString());
                _dataManager.SyncFluxData(DataKey, data, false);
            }
        }
    }
}
