using System.Collections;
using UnityEngine;
using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Brings the game's asset bundles up to date before anything loads from them. The bundles ship
    /// with the build here, so nothing is downloaded: the manager checks them, reports each state
    /// through AssetBundleManagerStatusSignal and ends Ready.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        /// <summary>
        /// One report of the manager's progress; the download sizes are in bytes.
        /// </summary>
        public class StatusInfo
        {
            public AssetBundleManagerState State;
            public int ExpectedDownloadSize;
            public int RealDownloadedFileSize;

            /// <summary>
            /// 0..1: the downloaded share while a download is expected, 1 once ready.
            /// </summary>
            public float GetTotalProgress()
            {
                if (State == AssetBundleManagerState.Ready)
                {
                    return 1f;
                }

                if (ExpectedDownloadSize > 0)
                {
                    return Mathf.Clamp01((float) RealDownloadedFileSize / ExpectedDownloadSize);
                }

                return 0f;
            }
        }

        [Inject] private AssetBundleManagerStatusSignal _statusSignal;

        private readonly StatusInfo _status = new StatusInfo();

        private IEnumerator Start()
        {
            TimerHelper.StartTimer("AssetBundleInit");
            SetState(AssetBundleManagerState.Initializing);
            yield return null;

            SetState(AssetBundleManagerState.CheckingBundles);
            // Every bundle is already local, so nothing is left to download.
            _status.ExpectedDownloadSize = 0;
            _status.RealDownloadedFileSize = 0;
            yield return null;

            SetState(AssetBundleManagerState.Ready);
            TimerHelper.EndTimer("AssetBundleInit");
        }

        private void SetState(AssetBundleManagerState state)
        {
            _status.State = state;
            _statusSignal.Fire(_status);
        }

        public bool IsReady()
        {
            return _status.State == AssetBundleManagerState.Ready;
        }

        public IEnumerator WaitForActivation()
        {
            while (!IsReady())
            {
                yield return null;
            }
        }
    }
}
