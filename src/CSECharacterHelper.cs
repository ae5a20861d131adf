/*
 * Lists the character prefabs loaded from Resources under Characters, and for one named character
 * collects the animation triggers from its Animator's generic state behaviours. Each trigger is
 * marked loopable when its behaviour is the loopable subtype.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CSECharacterHelper
{
    public struct CSECharacterAnimData
    {
        public string name;
        public bool isLoopable;
    }

    public static List<string> GetCharacterList()
    {
        var characters = Resources.LoadAll<CharacterControl> ("Characters");
        List<string> list = new List<string> ();
        foreach (var character in characters)
        {
            list.Add (character.name);
        }

        return list;
    }

    public static List<CSECharacterAnimData> GetAnimationListOfCharacter(string name)
    {
        List<CSECharacterAnimData> anims = new List<CSECharacterAnimData> ();

        // A temporary copy is instantiated only to read its Animator behaviours. The name must
        // match a prefab under Characters, and the copy is destroyed once the list is built.
        var go = GameObject.Instantiate (Resources.Load<GameObject> ("Characters/" + name));
        var animator = go.GetComponent<Animator> ();
        var behaviours = animator.GetBehaviours<GenericAnimationStateBehaviour> ();

        foreach (var behaviour in behaviours)
        {
            if (!string.IsNullOrEmpty (behaviour.EnterParameter)) {
                anims.Add (new CSECharacterAnimData(){name = behaviour.EnterParameter, isLoopable = behaviour is LoopableAnimationStateBehaviour });
            }
        }

        GameObject.Destroy (go);

        return anims;
    }
}
