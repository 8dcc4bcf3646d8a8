/*
 * Opens a drawing item from the pool. On the first click it loads the "DrawItem/index" asset and
 * makes one copy, which later clicks reuse. It positions the copy, links it to its
 * MiniItemController, strips Looker components (including inactive ones), and starts the game on
 * it.
 */
using UnityEngine;

public class UIGalleryItem : MonoBehaviour {
    public GameObject persGoClone = null;

    void Start() {
    }

    public void OnClick(int index) {
        if (persGoClone == null) {
            persGoClone = RPGPoolManager.Instance.CreateAsset("DrawItem/" + index);
            // The pooled asset is copied, so the copy is what changes and not the asset.
            persGoClone = GameObject.Instantiate(persGoClone, Vector3.zero, Quaternion.identity);
        }
        persGoClone.transform.localPosition = Vector3.zero;

        // Runs on every click, so a reused clone gains one more empty sandBox child each time.
        GameObject box = new GameObject("sandBox");
        box.transform.parent = persGoClone.transform;
        MiniItemController item = persGoClone.GetComponent<MiniItemController>();
        item.packIndex = index;
        item.source = persGoClone;

        foreach (var looker in persGoClone.GetComponentsInChildren<Looker>(true)) {
            DestroyObject(looker);
        }
        persGoClone.SetActive(true);
        item.OnStartGame(persGoClone);
    }
}
