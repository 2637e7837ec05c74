/*
 * A scene component held as a lazily found singleton that exposes the UI root object, the root's
 * rectangle and the editor-assigned prefab for each widget type. Awake registers the instance and
 * logs an error for each prefab left unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TorriRio.UI
{
    [ExecuteInEditMode]
    public class SUIMain : MonoBehaviour
    {
        /* Singleton behaviour */
        private static SUIMain _singleton = null;
         /// <summary>
         /// Falls back to a scene search when Awake has not set the field yet, for example when
         /// this is read before this component awakes. The result is still null if no SUIMain
         /// exists, and then root, geometry and Prefab fail.
         /// </summary>
         public static SUIMain singleton
         {
             get
             {
                 if (_singleton == null)
                 {
                     _singleton = Object.FindObjectOfType<SUIMain>();
                 }
                 return _singleton;
             }
         }
     
         public static GameObject root => SUIMain.singleton.gameObject;
         /// <summary>
         /// Assumes the singleton's transform is a RectTransform; otherwise the as-cast gives null
         /// before .rect is read.
         /// </summary>
         public static Rect geometry => (SUIMain.singleton.transform as RectTransform).rect;
         
         // Editor-controlled prefabs.
         
         public GameObject widgetPrefab;
         public GameObject labelPrefab;
         public GameObject buttonPrefab;
         public GameObject scrollAreaPrefab;
         public GameObject sliderPrefab;
         public GameObject lineEditPrefab;

         public enum WidgetType
         {
             Widget,
             Label,
             Button,
             ScrollArea,
             Slider,
             LineEdit
         }
         
         /// <summary>
         /// Maps a widget type to its editor-assigned prefab. WidgetType.Widget, and any value
         /// outside the listed cases, falls to the default and gets the plain widget prefab.
         /// </summary>
         public static GameObject Prefab(WidgetType type)
         {
             switch (type)
             {
                 case WidgetType.Label:
                     return SUIMain.singleton.labelPrefab;
                 case WidgetType.Button:
                     return SUIMain.singleton.buttonPrefab;
                 case WidgetType.ScrollArea:
                     return SUIMain.singleton.scrollAreaPrefab;
                 case WidgetType.Slider:
                     return SUIMain.singleton.sliderPrefab;
                 case WidgetType.LineEdit:
                     return SUIMain.singleton.lineEditPrefab;
                 default:
                     return SUIMain.singleton.widgetPrefab;
             }
         }
         
         private void Awake()
         {
             // Sets the field directly so later lookups skip the scene search. A second SUIMain
             // that awakes later replaces this one.
             SUIMain._singleton = this;
             
             if (this.widgetPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
             if (this.labelPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
             if (this.buttonPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
             if (this.scrollAreaPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
             if (this.sliderPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
             if (this.lineEditPrefab == null)
             {
                 Debug.LogError("Missing UI prefab");
             }
         }
    }
}
