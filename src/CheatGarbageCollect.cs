/*
 * Cheat that unloads unreferenced Unity assets and then forces a managed garbage collection.
 */
using System;
using com.calnero.managers.cheatManager;
using UnityEngine;

public class CheatGarbageCollect : BaseCheat {

    public override void ApplyCheat() {

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

    }

    public override void Prepare() {

    }
}
