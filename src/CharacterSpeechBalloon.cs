/*
 * Shows a localized line in a character's speech balloon for a set duration and completes when the
 * balloon's callback runs.
 */
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public class CharacterSpeechBalloon : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;
    private string _characterName;
    private string _translationKey;
    private float _duration;

    public override void Start()
    {
        base.Start();
        CharacterControl character = characterManager.CreateOrGetCharacter(_characterName);

        FluxCommonData data = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        // The player and pet names from the "Common" data are passed as alternating placeholder
        // names and values: "PlayerName", then the stored name, then "PetName", then the pet name.
        string translatedStr = LocalizationManager.Instance.GetLocalizedString(_translationKey, new []{"PlayerName",data.Name,"PetName",data.PetName});

        character.SpeechBalloon.Show(translatedStr, duration: _duration, callback: () => { Complete(); });
    }
    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _translationKey = commandData.GetParam("TranslationKey");
        _duration = commandData.GetFloatParam("Duration");
    }
}
