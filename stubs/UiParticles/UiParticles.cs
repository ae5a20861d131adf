// Stand-in for UiParticles (a package that draws particle systems inside uGUI canvases): a plain component, nothing is drawn.
using UnityEngine;

namespace UiParticles
{
    public class UiParticles : MonoBehaviour
    {
    }
}
