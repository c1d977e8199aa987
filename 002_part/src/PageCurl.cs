/*
 * Bends a flat mesh into a page turning around a cone, driven by a time t that runs from 0 to 1.
 * OpenPage runs t up and ClosePage runs it down. Each FixedUpdate steps t by the current
 * keyframe's speed and moves to the next or previous keyframe when t crosses its time. It then
 * derives cone angle theta, apex and roll rho from the keyframes, rebuilds the mesh from the
 * vertices cached at Start, and places the object between pageOpenedPosition (t = 0) and
 * pageClosedPosition (t = 1).
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class PageCurl : MonoBehaviour {
   public float Speed; 
   public float t = 0;
   public float aTime = 0;
   private UnityEngine.Vector3[] vertices; 

   //Animation points
    [System.Serializable]
   public class PageAnimationPoints
   {
      /// <summary>
      /// Keyframe k's time is where its segment ends on the 0..1 t scale. Across that segment,
      /// theta (in degrees) and apex are interpolated from keyframe k to keyframe k + 1.
      /// </summary>
      public float time;
      public float theta;
      public float apex;
      public float speed;
      public float easePowerTheta;
   }
  
   public int animationPhase = 0;
   public Vector3 pageOpenedPosition;
   public Vector3 pageClosedPosition;
   public PageAnimationPoints[] pageAnimationPoints;
   private int curAnimPoint = 0;
   public AudioClip openEffect;
   public AudioClip closeEffect;
   public AudioSource audioSource;

   private bool pageOpen;
   private bool pageClose;

   private float apex = -1; // Changed at run time
   private float rho = -1; // Changed at run time
   private float theta = -1; // Changed at run time
   public float rhoLimit = 143;
   public float apexFactor = 15;
    
   public void Start()
   {
       Mesh mesh = GetComponent<MeshFilter>().mesh;
       vertices = mesh.vertices;
   }

   public void OpenPage()
   {
      // Opening while a close is in progress continues from the current t and keyframe instead of
      // restarting.
      if(!pageClose)
      {
        curAnimPoint = 0; // reset animation state
        rho = 0;
        theta = pageAnimationPoints[curAnimPoint].theta;
        // 0.017453292 is π/180, so this converts degrees to radians.
        theta *= 0.017453292f;
        apex = pageAnimationPoints[curAnimPoint].apex * apexFactor;
        t = 0;
        updateDeformParameters(t);
      }
      pageOpen = true;
      pageClose = false;
      MonoSingleton<GameStateManager>.Instance.PlaySound(openEffect);
   }

   public void ClosePage()
   {
      if(!pageOpen)
      {
        // Length - 2 is the last keyframe that still has a next one to interpolate toward, so at
        // least two keyframes are needed.
        curAnimPoint = pageAnimationPoints.Length - 2; // reset animation state
        rho = rhoLimit;
        theta = pageAnimationPoints[curAnimPoint].theta;
        theta *= 0.017453292f;
        apex = pageAnimationPoints[curAnimPoint].apex * apexFactor;
        t = 1;
        updateDeformParameters(t);
      }
      pageOpen = false;
      pageClose = true;
      MonoSingleton<GameStateManager>.Instance.PlaySound(closeEffect);
   }

   private void updateDeformParameters(float animationTime)
   {
        float easeT;
        // easeT is t's fraction through the segment that ends at this keyframe's time. With times
        // 0.3 and 0.7 for keyframes 0 and 1, and t = 0.5 at keyframe 1, easeT = 0.2 / 0.4 = 0.5.
        if(curAnimPoint > 0)
            easeT = ((animationTime - pageAnimationPoints[curAnimPoint-1].time)/ (pageAnimationPoints[curAnimPoint].time - pageAnimationPoints[curAnimPoint-1].time));
        else
            easeT = (animationTime/ pageAnimationPoints[curAnimPoint].time);

        // Theta is eased with sin(π/2 · easeT^power). With power 1 and easeT 0.5 this gives
        // sin(π/4) ≈ 0.71, so theta moves about 71% of the way to the next keyframe. Apex uses
        // easeT unchanged.
        float easeTheta = Mathf.Sin(Mathf.PI * Mathf.Pow(easeT,pageAnimationPoints[curAnimPoint].easePowerTheta) * 0.5f);
        float easeT2 = easeT;
        theta = Mathf.LerpAngle(pageAnimationPoints[curAnimPoint].theta , pageAnimationPoints[curAnimPoint +1].theta , easeTheta);
        theta *= 0.017453292f;
        apex = Mathf.Lerp(pageAnimationPoints[curAnimPoint].apex , pageAnimationPoints[curAnimPoint+1].apex , easeT2);
        apex *= apexFactor;

        // rho grows with the whole t, not with the segment. With rhoLimit 143, t = 0.5 gives
        // 71.5°, about 1.25 rad.
        rho = Mathf.LerpAngle(0 , rhoLimit , animationTime );
        rho *= 0.017453292f;
   }

   public void FixedUpdate()
   {
      if(pageOpen)
      {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so t advances by speed per second
        // of game time.
        t+= (Time.deltaTime * pageAnimationPoints[curAnimPoint].speed);
        if(curAnimPoint < pageAnimationPoints.Length && t > pageAnimationPoints[curAnimPoint].time)
        {
           curAnimPoint++; // increment state
        }

        if(t >= 1 || curAnimPoint >= pageAnimationPoints.Length)
        {
            t = 1;
            // On finishing, curAnimPoint is reset to Length - 2, so later indexing stays in range
            // and ClosePage can run back from here.
            curAnimPoint = pageAnimationPoints.Length - 2;
            updateDeformParameters(t);
            pageOpen = false;
            transform.position = Vector3.Lerp(pageOpenedPosition, pageClosedPosition , t);
        }else
        {
            updateDeformParameters(t);
        }

        // Update Mesh
        UpdateMesh();

        //update opos
        transform.position = Vector3.Lerp(pageOpenedPosition, pageClosedPosition, t);
      }

      if(pageClose)
      {
         t-= (Time.deltaTime *  pageAnimationPoints[curAnimPoint].speed);
         if(curAnimPoint > 0 && t < pageAnimationPoints[curAnimPoint-1].time)
         {
            curAnimPoint--; // decrement state
         }

         if(t <= 0 || curAnimPoint < 0)
         {
            t = 0;
            curAnimPoint = 0;
            updateDeformParameters(t);
            pageClose = false;
            transform.position = Vector3.Lerp(pageOpenedPosition, pageClosedPosition , t);
         }else
         {
            updateDeformParameters(t);
         }

         // Update Mesh
         UpdateMesh();

         //update opos
         transform.position = Vector3.Lerp(pageOpenedPosition, pageClosedPosition, t);
      }
   }

   public void UpdateMesh()
   {
         // Initialize new position buffer
        Vector3[] newPos = new Vector3[vertices.Length];

         float sinPhi = Mathf.Sin(rho);
         float cosPhi = Mathf.Cos(rho);
         float sinTheta = Mathf.Sin(theta);
         float cosTheta = Mathf.Cos(theta);

        // Each call starts from the vertices cached at Start, so the curl never builds on the
        // previous step's shape.
        for (int i=0; i< vertices.Length; i++)
        {
            Vector3 v = vertices[i];

            UnityEngine.Vector3 P;
            // L is the vertex's distance from the point (0, apex) in the x-z plane and serves as
            // its radius on the cone. For example, a vertex with x = 0 and z above apex gets PSI =
            // 0, so it stays at x = 0, y = 0 and its own z.
            float L = Mathf.Sqrt(v.x * v.x + Mathf.Pow(v.z - apex,2) );
            float OMEGA = L * sinTheta;
            float PSI = Mathf.Asin(v.x / L) / sinTheta;
            float cosPSI = Mathf.Cos(PSI); 
            P.x = OMEGA * Mathf.Sin(PSI);
            P.z = L + apex - OMEGA * (1 - cosPSI) * sinTheta;
            P.y = OMEGA * (1 - cosPSI) * cosTheta;

            // Rolls the cone point about the z axis by rho, leaving z unchanged.
            newPos[i].x = P.x * cosPhi - P.y * sinPhi;
            newPos[i].y = P.x * sinPhi + P.y * cosPhi;
            newPos[i].z = P.z;
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.vertices = newPos;
        // Normals are recomputed so lighting follows the bent surface.
        mesh.RecalculateNormals();
   }
}
