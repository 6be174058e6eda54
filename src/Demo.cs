/*
 * Moves a particle system through four straight passes with a HOTween sequence, so that it emits
 * only while it travels. Awake stops emission and starts the system, and Start builds the sequence
 * and plays it. Each pass jumps to its start point, waits, turns emission on, tweens to its end
 * point, then turns emission off.
 */
using UnityEngine;
using Holoville.HOTween;

public class Demo : MonoBehaviour {

	public ParticleSystem particles;

	void Awake() {
		// Emission is off before Play, so the system runs but emits nothing until the first
		// callback in the sequence turns it on.
		particles.enableEmission = false;
		particles.Play();
	}

	void Start() {
		
		float pauseTime = 3f;
		float transitionSpeed = 2f;
		EaseType ease = EaseType.EaseOutCubic;
		
		var seq = new Sequence();
		// A zero-duration tween works as an instant jump to the start of the pass. Emission is
		// still off, so the jump leaves no trail.
		seq.Append( HOTween.To( particles.transform, 0f, new TweenParms().Prop( "position", new Vector3( 1.8f, 0.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendInterval( pauseTime );
		seq.AppendCallback( () => { particles.enableEmission = true; } );
		seq.Append( HOTween.To( particles.transform, transitionSpeed, new TweenParms().Prop( "position", new Vector3(-1.8f, 0.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendCallback( () => { particles.enableEmission = false; } );
		
		seq.Append( HOTween.To( particles.transform, 0f, new TweenParms().Prop( "position", new Vector3( 0f, 4.3f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendInterval( pauseTime );
		seq.AppendCallback( () => { particles.enableEmission = true; } );
		// Vertical passes take transitionSpeed * 1.5 = 3 seconds, against 2 seconds for the
		// horizontal ones.
		seq.Append( HOTween.To( particles.transform, transitionSpeed*1.5f, new TweenParms().Prop( "position", new Vector3( 0f,-2.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendCallback( () => { particles.enableEmission = false; } );
		
		seq.Append( HOTween.To( particles.transform, 0f, new TweenParms().Prop( "position", new Vector3(-1.8f, 0.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendInterval( pauseTime );
		seq.AppendCallback( () => { particles.enableEmission = true; } );
		seq.Append( HOTween.To( particles.transform, transitionSpeed, new TweenParms().Prop( "position", new Vector3( 1.8f, 0.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendCallback( () => { particles.enableEmission = false; } );
		
		seq.Append( HOTween.To( particles.transform, 0f, new TweenParms().Prop( "position", new Vector3( 0f,-2.7f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendInterval( pauseTime );
		seq.AppendCallback( () => { particles.enableEmission = true; } );
		seq.Append( HOTween.To( particles.transform, transitionSpeed*1.5f, new TweenParms().Prop( "position", new Vector3( 0f, 4.3f,-1.9f ) ).Ease( ease ) ) );
		seq.AppendCallback( () => { particles.enableEmission = false; } );
		
		
		// This final pause holds the last state for 3 seconds before the sequence finishes.
		seq.AppendInterval( pauseTime );
		seq.Play();
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
