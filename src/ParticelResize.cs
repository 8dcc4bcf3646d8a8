/*
 * Scales a legacy ParticleEmitter's particle sizes once, for the current screen aspect, on screens
 * at or above threshold_dpi. DoScale runs from both Start and OnEnable, and _doResize makes every
 * call after a finished one return at once. Below the threshold it only marks the work done. Sizes
 * are multiplied by scaleSize from the entry for AppState's aspect, and isFullParam also shifts
 * the local position by offsetPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticelResize : FullInspector.BaseBehavior {
	
	[System.Serializable]
	public struct ResizeParams {
		
		public float scaleSize ;
		public bool isFullParam ;
		
		public float scaleEllipsoid ;
		public Vector3 offsetPosition;
		public Vector3 scalePosition;
	}
	
	public Dictionary<MageAppAspectRatio, ResizeParams> resizeParam
		= new Dictionary<MageAppAspectRatio, ResizeParams>() ;
	
	ParticleEmitter	_pe ;
	
	bool _doResize ;
	
	
	[InspectorComment("умножать на scale только для  dpi > threshold")]
	public float threshold_dpi = 250f;


	void DoScale() {
		
		if(_doResize)
			return ;
		
		if(Screen.dpi < threshold_dpi) {
			
			_doResize = true ;
			return ;
		}
		
		if(_pe == null) {
			_pe = GetComponent<ParticleEmitter>() ;
		}
		
		if(_pe) {
		
			var aspect	= GlobalSingletonBehaviour<AppState>.Instance.aspect ;
			
			if(resizeParam.ContainsKey(aspect)) {
				
				var rParam	= resizeParam[aspect] ;
				
				_pe.minSize	= rParam.scaleSize * _pe.minSize ;
				_pe.maxSize	= rParam.scaleSize * _pe.maxSize ;
				
				if(rParam.isFullParam) {
					transform.localPosition	= transform.localPosition + rParam.offsetPosition;
                }
			}
			
			// Set even when the aspect has no entry. If the emitter is missing, nothing is set and
			// the next enable tries again. For example, a scaleSize of 1.5 turns sizes 0.2..0.4
			// into 0.3..0.6.
			_doResize	= true ;
			
		}
	
	}
	
	
	void Start() {
		DoScale() ;
	}
	
	void OnEnable() {
		DoScale() ;
	}
	
}
