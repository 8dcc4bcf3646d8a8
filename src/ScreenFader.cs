/*
 * Draws a full-screen quad tinted with flash_color over each frame to fade the screen in or out.
 * On Start a direction of zero becomes -1, which fades from full color to clear over
 * flash_duration. Other code sets the static dir; Update copies it into direction, clears it and
 * restarts FadeUpdate, so a positive value fades up to the color. FD exposes the duration.
 */
using UnityEngine;
using System.Collections;
using Beldero.Utils;

public class ScreenFader : MonoBehaviour {
	
    public int direction = 0; // включённый режим
	public static int dir = 0; // из ScenarioPlayer
    public bool fade_sounds = false;

    public Color flash_color = Color.white;
    public float flash_duration = 0.5F;
    public AudioClip flash_sound;
    public Shader flash_shader;
	 private Material flash_material;
	
		public static float FD;
	
    private float flash_time_start = -1;

	// Use this for initialization
	void  Start () {

		FD = flash_duration;

		System.GC.Collect ();
		Resources.UnloadUnusedAssets();

        if (flash_material == null)
		{
			if (flash_shader == null)
			flash_shader = Shader.Find("Unlit/TintedTextureShader");
			flash_material = new Material(flash_shader).MarkGC();
		}
		
        if (direction == 0)
        {
            direction = -1;
            flash_time_start = Time.time;
            StartCoroutine(FadeUpdate ());
        }
		
    }
	

	
    IEnumerator FadeUpdate()
    {
        while (direction != 0)
        {
            yield return new WaitForEndOfFrame();

            float flash_time = Time.time - flash_time_start;
			
            // alpha grows from 0 to 1 over flash_duration and is inverted for a negative
            // direction. For example, with 0.5 s, a fade-out that is 0.2 s in has alpha 1 - 0.4 =
            // 0.6.
            float alpha = Mathf.Clamp01(flash_time / flash_duration);
			
			if (direction < 0)
                alpha = 1 - alpha;
			

        // The quad is drawn after WaitForEndOfFrame so it lands on top of the rendered frame, and
        // GL.LoadOrtho maps the 0..1 square to the whole screen.
        if (flash_time < flash_duration && alpha > 0)
			{
	
				if (flash_material == null)
				{
					if (flash_shader == null)
					flash_shader = Shader.Find("Unlit/TintedTextureShader");
					flash_material = new Material(flash_shader).MarkGC();
				}
	
	            flash_material.color = flash_color.SetA(flash_color.a * alpha);
	
				flash_material.SetPass(0);
	
	            GL.PushMatrix();
	            GL.LoadOrtho();
	            GL.Begin(GL.QUADS);
	
	            GL.TexCoord2(0, 0);
	            GL.Vertex3(0, 0, 0);
	
	            GL.TexCoord2(0, 1);
	            GL.Vertex3(0, 1, 0);
	
	            GL.TexCoord2(1, 1);
	            GL.Vertex3(1, 1, 0);
	
	            GL.TexCoord2(1, 0);
	            GL.Vertex3(1, 0, 0);
	
	            GL.End();
	            GL.PopMatrix();
				
			}
                
		if (flash_time > flash_duration)
        {
		
                // Once the duration has passed, a direction above 1 counts down by one, while 1 or
                // any negative value sets it to 0 and ends the loop.
                if (direction > 1)
                    direction--;
                else
                {
                    direction = 0;
                }
		
        }
		}
		
    }
	
	void Update () 
	{
  
	    // dir is consumed here so each request starts one fade, and resetting flash_time_start
	    // makes alpha begin from the start of its range.
	    if (dir != 0) 
	    {
	      direction = dir;	
	      dir = 0;
		  
		    flash_time_start = Time.time;
            StartCoroutine(FadeUpdate ());
		  
	    }
  
	}
	
}
