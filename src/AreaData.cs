using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One map area as listed in the Areas data; its template and locator prefabs are resources named
/// after templateName under Areas/.
/// </summary>
[Serializable]
public class AreaData
{
    private const string TemplateFolder = "Areas/";
    private const string LocatorPostfix = "_Locators";

    public int id;
    public string name;
    public string templateName;

    [NonSerialized]
    private GameObject _template;

    /// <summary>
    /// Loads the template a frame after it is asked for, so areas started together spread over
    /// frames; onLoaded runs once it is cached, also when there is no template to load.
    /// </summary>
    public IEnumerator LazyLoadTemplate(Action onLoaded)
    {
        if (_template == null)
        {
            TimerHelper.StartTimer("AreaLoad", templateName);
            yield return null;
            _template = Resources.Load<GameObject>(TemplateFolder + templateName);
            TimerHelper.EndTimer("AreaLoad", templateName);
        }

        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    /// <summary>
    /// The template LazyLoadTemplate cached, or null before it ran.
    /// </summary>
    public GameObject GetTemplate()
    {
        return _template;
    }

    /// <summary>
    /// The area's locator prefab, or null when the area has none.
    /// </summary>
    public GameObject GetLocator()
    {
        return Resources.Load<GameObject>(TemplateFolder + templateName + LocatorPostfix);
    }
}
