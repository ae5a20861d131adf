/*
 * A Zenject signal with one bool. CutsceneManager fires true at start and false at completion.
 */
using Zenject;

public class CutsceneSignal : Signal<CutsceneSignal, bool>
{
    
}
