/*
 * Places a column of height markers every 10 feet above the origin and recycles them upward as the
 * camera climbs, labelling each with its height. Start localizes the label, makes the shared
 * marker materials transparent and calls Reset, which also caches the camera that ResetMarker
 * needs. currentMarker holds the height of the highest placed marker, and SetMarker advances it by
 * 10 for each marker it moves. HideMarkers fades all markers together by animating the shared
 * materials rather than each object.
 */
using UnityEngine;
using System.Collections;

public class Markers : LocalizationBase
{
    public delegate void MarkerActions(float value);
    public static MarkerActions onMarkerOpacityChanged;

    public float animationDuration = 1f;

    /// <summary>
    /// Height of the topmost marker; with five markers it is 50 after Reset and 60 once the first
    /// marker is recycled.
    /// </summary>
    public float currentMarker;
    public GameParameters gameParams;
    public GameObject highScoreMarker;
    public MarkerPro[] markers;

    public Material fontMaterial;
    public Material geometryMaterial;
    private Transform camTransform;
    private Color hideColor = new Color(1, 1, 1, 0f);
    private Material localizedMaterial;
    private void OnDestroy()
    {
        // Clearing the static delegate drops every subscriber, since it would otherwise outlive
        // this scene object.
        onMarkerOpacityChanged = null;
    }
    public void Reset()
    {
        camTransform = Camera.main.transform;

        currentMarker = 0;

        // RESET BEST SCORE 
        if (gameParams.bestScore > 5f) {
            highScoreMarker.transform.position = Vector3.up * gameParams.bestScore;
        }
        MarkerPro character;
        for (int i = 0; i < markers.Length; i++)
        {
            character = markers[i];
            currentMarker += 10;
            character.textField.text = string.Format("{0} ft", currentMarker);

            character.transform.position = Vector3.up * currentMarker;
            character.UpdateMarker();
            character.gameObject.SetActive(true);
        }
    }
    public void ResetMarker(MarkerPro _marker)
    {
        if (camTransform == null) {
            return;
        }
        // Recycles only once the marker sits at least 6 units below the camera; with the camera at
        // y 40, a marker at 34 moves but one at 35 stays.
        if (camTransform.position.y - 6f < _marker.trans.position.y)
        {
            return;
        }

        SetMarker(_marker);
    }
    public void SetMarker(MarkerPro _marker)
    {

        currentMarker += 10;
        _marker.textField.text = string.Format("{0} ft", currentMarker);
        _marker.trans.position = Vector3.up * currentMarker;
    }
    void Start()
    {
        int currLanguageIndex = LocalizationManager.Instance.GetCurrentLanguageIndex();

        textMeshObjects[0].text = LocalizationManager.Instance.ApplyLocalizationToWords(textMeshObjects[0].text);

        if (currLanguageIndex > 0)
        {
            localizedMaterial = textMeshObjects[0].fontMaterial;
            localizedMaterial.SetColor("_FaceColor", hideColor);
        }
        fontMaterial.SetColor("_FaceColor", hideColor);
        geometryMaterial.color = hideColor;
        Reset();
    }
    public void HideMarkers(bool value)
    {
        // A destroyed component compares as false here, so no coroutine is started on it.
        if (this)
        {
            StartCoroutine(AnimateMarkers(value));
        }
    }
    IEnumerator AnimateMarkers(bool hide, float time = 0f)
    {
        if (hide)
        {
            while (time < 1f)
            {
                // Lerping from the current colour each frame, with a rising factor, gives an
                // ease-out fade; the final assignments snap to the exact target.
                Color color = Color.Lerp(fontMaterial.GetColor("_FaceColor"), hideColor, time);
                if (localizedMaterial)
                {
                    localizedMaterial.SetColor("_FaceColor", color);
                }
                fontMaterial.SetColor("_FaceColor", color);
                geometryMaterial.color = color;
                
                time += Time.deltaTime / animationDuration;
                yield return new WaitForEndOfFrame();
            }
            if (localizedMaterial)
            {
                localizedMaterial.SetColor("_FaceColor", hideColor);
            }
            fontMaterial.SetColor("_FaceColor", hideColor);
            geometryMaterial.color = hideColor;
        }
        else
        {
            while (time < 1f)
            {
                Color color = Color.Lerp(fontMaterial.GetColor("_FaceColor"), Color.white, time);
                if (localizedMaterial)
                {
                    localizedMaterial.SetColor("_FaceColor", color);
                }
                fontMaterial.SetColor("_FaceColor", color);
                geometryMaterial.color = color;
                
                time += Time.deltaTime / animationDuration;
                yield return new WaitForEndOfFrame();
            }
            if (localizedMaterial)
            {
                localizedMaterial.SetColor("_FaceColor", Color.white);
            }
            fontMaterial.SetColor("_FaceColor", Color.white);
            geometryMaterial.color = Color.white;
        }
    }
}
