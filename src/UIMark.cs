/*
 * Removes its own GameObject 30 s after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMark : UIBase {

    void Start() {
        StartCoroutine(DestroyDelay(30));
    }

    IEnumerator DestroyDelay(float time) {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
