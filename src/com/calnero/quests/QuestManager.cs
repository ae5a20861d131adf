/*
 * Reads the quest collection from its resource path and becomes ready after every pending asset
 * has arrived.
 */
using System.Collections;
using com.calnero.managers;

namespace com.calnero.quests
{
    /// <summary>
    /// Loads the quest collection; ready once it is read.
    /// </summary>
    public class QuestManager : BaseManager<QuestManager>
    {
        private const string CollectionPath = "QuestCollection";

        public QuestCollection questCollection;

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            // The field is set by the callback; the loop below yields a frame at a time until no
            // asset is pending.
            ReadCollection<QuestCollection>(CollectionPath, collection => questCollection = collection);

            while (IsWaitingAnyAsset())
                yield return null;

            SetManagerReady();
        }
    }
}
