/*
 * Animates a checkpoint image by growing it, holding, shrinking and holding again for Times
 * cycles, keeping it centred where Init placed it. Init must run first; the caller then calls
 * CheckPointUpdate each frame while it returns true.
 */
using UnityEngine;

[System.Serializable]
public class ShowCheckPoint : System.Object{
	public GUIItemData CheckPointTexture;
	public float initialScale;
	public float finalScale = 1f;
	 /// <summary>
	 /// One phase is active at a time: ping grows, waitingPing holds, pong shrinks, waitingPong
	 /// holds.
	 /// </summary>
	 bool ping=true,pong=false,waitingPing=false,waitingPong=false;
	/// <summary>
	/// Multiplies elapsed time in every phase; with speed 2 each scale phase lasts 0.5 s and each
	/// hold lasts stayTime/2 s.
	/// </summary>
	public float speed;
	float time;
	public int Times;
	int curTime;
	public float stayTime;
	
	float scale;
	float OriginalWidth;
	float OriginalHeight;
	float OriginalPosX;
	float OriginalPosY;
	
	public bool animate;

	public AudioClip checkpointSound;
	public void Init(){
		// Full size is the image size divided by 1.5, centred on (512, 512); width and height
		// start at 0, so nothing shows until the first update.
		CheckPointTexture.rect.width = CheckPointTexture.Image.width/1.5f;
		CheckPointTexture.rect.height = CheckPointTexture.Image.height/1.5f;
		CheckPointTexture.rect.x = 512;
		CheckPointTexture.rect.y = 512;

		OriginalPosX = CheckPointTexture.rect.x;
		OriginalPosY = CheckPointTexture.rect.y;
		
		OriginalWidth = CheckPointTexture.rect.width;
		OriginalHeight = CheckPointTexture.rect.height;
		
		CheckPointTexture.rect.width = 0;
		CheckPointTexture.rect.height = 0;
		CheckPointTexture.ImageRect.width = 0;
		CheckPointTexture.ImageRect.height = 0;
		time = 0;
		curTime = 0;
		ping=true;	pong=false;waitingPing=false;waitingPong=false;
	}
	
	public void Show (){
		CheckPointTexture.Show();
	}
	
	public bool CheckPointUpdate(){
		if(animate){
		// Hold phases are checked first, so a hold that ends starts the next scale phase in the
		// same frame, from time 0.
		if(waitingPing){
			time+=Time.deltaTime*speed;
			if(time>=stayTime){
				waitingPing=false;
				pong = true;
				time=0;
			}
		}
		if(waitingPong){
			time+=Time.deltaTime*speed;
			if(time>=stayTime){
				waitingPong=false;
				ping=true;
				time=0;
			}
		}
			if(ping){
				time+=Time.deltaTime*speed;
				// Mathf.Lerp clamps its factor, so the scale stops at finalScale once time passes
				// 1.
				scale = Mathf.Lerp(initialScale,finalScale,time);
				if(time>1f){
					ping = false;
					waitingPing=true;
					time=0;
				}

				float width = OriginalWidth*scale;
				float height = OriginalHeight*scale;
				CheckPointTexture.rect.x = OriginalPosX-width/2f;
				CheckPointTexture.rect.y = OriginalPosY-height/2f;
				
				CheckPointTexture.rect.width =width; 
				CheckPointTexture.rect.height = height;
				CheckPointTexture.ImageRect.width = width;
				CheckPointTexture.ImageRect.height = height;
			
				
			}

			if(pong){
				time+=Time.deltaTime*speed;
				
				scale = Mathf.Lerp(finalScale,initialScale,time);
				if(time>1f){
					curTime++;
					pong=false;
					waitingPong = true;
					time=0;
					// One cycle is counted per finished shrink; after the Times-th cycle the
					// method returns false, leaving waitingPong set until Init resets it.
					if(curTime<Times){
						time=0;
					}else{
						animate=false;
					}

				}

				float width = OriginalWidth*scale;
				float height = OriginalHeight*scale;
				CheckPointTexture.rect.x = OriginalPosX-width/2f;
				CheckPointTexture.rect.y = OriginalPosY-height/2f;
				
				CheckPointTexture.rect.width =width; 
				CheckPointTexture.rect.height = height;
				CheckPointTexture.ImageRect.width = width;
				CheckPointTexture.ImageRect.height = height;
				
			}
 }
		return animate;
	}
}
