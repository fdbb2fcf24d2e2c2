/*
 * Hands out option buttons for parts and colours, reusing the first one that is switched off and
 * creating a new one from its prefab only when every listed button is in use. Callers return a
 * button to the pool by deactivating its GameObject. Both lists must be non-null before the first
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class PoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this object has woken, and a later instance replaces it.
    /// </summary>
    public static PoolManager Instance;
    public List<ComponentButton> componentButtons;
    public List<ColorButton> colorButtons;
    
    [SerializeField] private ComponentButton componentButtonPrefab;
    [SerializeField] private ColorButton colorButtonPrefab;

    private void Awake() {
        Instance = this;
    }

    public ComponentButton GetComponentButton(){

        bool foundOne = false;
        ComponentButton obj = null;

        // The scan stops at the first inactive button, which is switched on again before it is
        // returned.
        for (int ind = 0; ind < componentButtons.Count && !foundOne; ++ind)
        {
            if (!componentButtons[ind].gameObject.activeSelf)
            {
                foundOne = true;
                obj = componentButtons[ind];
                obj.gameObject.SetActive(true);
            }
        }

        if (!foundOne)
        {
            // The new button is added to the list, so it can be reused once it is deactivated.
            obj = GameObject.Instantiate(componentButtonPrefab);
            componentButtons.Add(obj);
        }

        return obj;
    }
    
    public ColorButton GetColorButton(){

        bool foundOne = false;
        ColorButton obj = null;

        for (int ind = 0; ind < colorButtons.Count && !foundOne; ++ind)
        {
            if (!colorButtons[ind].gameObject.activeSelf)
            {
                foundOne = true;
                obj = colorButtons[ind];
                obj.gameObject.SetActive(true);
            }
        }

        if (!foundOne)
        {
            obj = GameObject.Instantiate(colorButtonPrefab);
            colorButtons.Add(obj);
        }

        return obj;
    }
}
