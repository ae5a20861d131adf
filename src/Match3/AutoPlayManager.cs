/*
 * Lets the player hand control to one of three agents and take it back. Each Start method hides
 * the start buttons, shows the terminate button, starts its agent with a callback that runs
 * Terminate when the agent finishes, and records it as the active agent. Terminate restores the
 * buttons, stops the active agent and puts a NullAgent in its place.
 */
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Central class to manage auto playing agents.
    /// </summary>
    public class AutoPlayManager : MonoBehaviour
    {
        public static AutoPlayManager Instance;

        public GameObject startButtons;
        public GameObject terminateButton;
        public AggressiveAgent aggressiveAgent;
        public WhaleAgent whaleAgent;
        public ProfessionalAgent professionalAgent;
        
        /// <summary>
        /// Starts as a NullAgent, so Terminate can run before any agent has been started.
        /// </summary>
        public IAutoPlayAgent activeAgent = new NullAgent();

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {

        }

        public void StartAggressive()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            aggressiveAgent.StartPlay(() => { Terminate(); });   
            activeAgent = aggressiveAgent;
        }
        
        public void StartWhale()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            whaleAgent.StartPlay(() => { Terminate(); }); 
            activeAgent = whaleAgent;
        }
        
        public void StartProfessional()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            professionalAgent.StartPlay(() => { Terminate(); });    
            activeAgent = professionalAgent;
        }
        
        public void Terminate()
        {
            startButtons.SetActive(true);
            terminateButton.SetActive(false);
            activeAgent.Terminate();
            // A new NullAgent replaces the stopped agent, so a second Terminate call does not stop
            // that agent again.
            activeAgent = new NullAgent();
        }

        public void Clear()
        {
            Terminate();
        }
    }
}
