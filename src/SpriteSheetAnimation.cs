/*
 * Plays a sprite-sheet texture on a quad by rewriting its first four UVs frame by frame in a
 * coroutine started from Start, optionally looping and destroying the object when a single pass
 * ends.
 */
using UnityEngine;
using System.Collections;

	public class SpriteSheetAnimation : MonoBehaviour
	{
	    public Texture2D  sequence;
		private Renderer ren = null;
		private MeshFilter mesh_filter = null;
		public int xTiles;
		public int yTiles;
		public float frameDelay = 0.03f;
		public bool loopAnimation = true;
		public bool autodestruct = false;
		
		private int _curFrame;
		/// <summary>
		/// Number of frames shown so far in the current pass, reset to 0 when each pass starts.
		/// </summary>
		public int curFrame{
			get {
				return _curFrame;
			}
			
		}
		
		private float _normalizedTime;
		public float normalizedTime{
			get {
				return _normalizedTime;
			}
		}
		
		
		IEnumerator AnimIE()
		{
			if (sequence!=null)
			{
				ren.material.mainTexture = sequence;
				var mh = mesh_filter.mesh;
				int uvCount = mh.uv.Length;
				// Size of one cell in UV units, which reduces to 1/xTiles by 1/yTiles; 4 columns
				// give a width of 0.25.
				Vector2 frameSize = new Vector2((float)sequence.width/ xTiles/sequence.width, (float)sequence.height/ yTiles/sequence.height);
				
				int frameCount = xTiles*yTiles;
				while (true)
				{				
					_curFrame = 0;	
					// Rows run from the top down because UV v grows upward; each row ends with one
					// extra frame of wait.
					for( int yStep = yTiles - 1 ; yStep >= 0 ; --yStep ){
						for( int xStep = 0 ; xStep < xTiles ; ++xStep ){	
							Vector2 curFrameCoord =  new Vector2( frameSize.x*xStep , frameSize.y*yStep);
							var newUV = new Vector2[uvCount];
							// Indices 0 to 3 get the cell's bottom-left, bottom-right, top-left
							// and top-right corners; any further UVs stay zero.
							newUV[0] = new Vector2(curFrameCoord.x,  curFrameCoord.y);
							newUV[1] = new Vector2(curFrameCoord.x + frameSize.x,  curFrameCoord.y);
							newUV[2] = new Vector2(curFrameCoord.x,  curFrameCoord.y + frameSize.y);
							newUV[3] = new Vector2(curFrameCoord.x + frameSize.x,  curFrameCoord.y + frameSize.y);
							mh.uv = newUV;	
							
							_curFrame++;
							// With 4x4 tiles, after the first frame _curFrame is 1 and
							// normalizedTime is 1/16; the last frame gives 16 and 1.
							_normalizedTime= (float)_curFrame/frameCount;
							yield return new WaitForSeconds(frameDelay);
						}
						yield return null;
					 }
					if (!loopAnimation)
						break;
			  }
			  if (autodestruct)
			   		Destroy(this.gameObject);
		  }
	   }
	
           protected void Start()
           {
               ren = GetComponent<Renderer>();
               mesh_filter = GetComponent<MeshFilter>();
               StartCoroutine("AnimIE");
           }
	}
