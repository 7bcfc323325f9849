/*
 * Turns an unfinished do-it-yourself decoration into a plain textured box. Start waits for the
 * sibling DecorationItemController to report ready, then removes this component unless the item is
 * a DIY item that is not yet complete. Otherwise it replaces the mesh with a five-faced box the
 * size of the old mesh's bounds and calls DecorateBox. DecorateBox sets the box material, creates
 * four corner anchors on the -z side and hangs arrow, recycle and barcode prefabs from them
 * through AddPartToBox. The component destroys itself when done, so the work runs once per object.
 */
using UnityEngine;
using System.Collections;
using FluxCore;

public class DecorationDIY : MonoBehaviour
{
	/// <summary>
	/// Corner anchors made by DecorateBox; each is a child of this object and the parent of one
	/// decal prefab.
	/// </summary>
	Transform leftBackDown;
	Transform leftBackUp;
	Transform rightBackDown;
	Transform rightBackUp;
	
	private void AddPartToBox(string partPath, Vector3 localPosition, Vector3 localAngle, Vector3 localScale, Transform parent)
	{
		// A missing resource path is skipped silently, so the box simply lacks that decal.
		GameObject partPrefab = Resources.Load<GameObject>(partPath);
		if (partPrefab == null)
		{
			return;
		}
		GameObject newPart = Instantiate(partPrefab) as GameObject;
		// The parent is set before the local values, so position, scale and rotation are measured
		// from the corner anchor rather than the world.
		newPart.transform.parent = parent;
		newPart.transform.localPosition = localPosition;
		newPart.transform.localScale = localScale;
		newPart.transform.localEulerAngles = localAngle;
	}
	
	private void DecorateBox()
	{
		GetComponent<MeshRenderer>().material 
			= Resources.Load<Material>("Materials/box");
		
		// Read after Start has installed the new mesh, so extents are half the box size; a 1x1x1
		// box gives extents (0.5,0.5,0.5).
		Bounds selfBounds = GetComponent<MeshFilter>().mesh.bounds;
		Vector3 distance = selfBounds.extents;
		
		rightBackUp = new GameObject("RightBackUp").transform;
		// Each anchor is the object's world position shifted by plus or minus the extents on each
		// axis, and all four use minus the extents on z.
		Vector3 pos = transform.position;
		pos.x += distance.x;
		pos.y += distance.y;
		pos.z += (distance.z * -1);
		rightBackUp.position = pos;
		rightBackUp.parent = transform;
		
		leftBackUp = new GameObject("LeftBackUp").transform;
		pos = transform.position;
		pos.x += (distance.x * -1);
		pos.y += distance.y;
		pos.z += (distance.z * -1);
		leftBackUp.position = pos;
		leftBackUp.parent = transform;
		
		rightBackDown = new GameObject("RightBackDown").transform;
		pos = transform.position;
		pos.x += distance.x;
		pos.y += (distance.y * -1);
		pos.z += (distance.z * -1);
		rightBackDown.position = pos;
		rightBackDown.parent = transform;
		
		leftBackDown = new GameObject("LeftBackDown").transform;
		pos = transform.position;
		pos.x += (distance.x * -1);
		pos.y += (distance.y * -1);
		pos.z += (distance.z * -1);
		leftBackDown.position = pos;
		leftBackDown.parent = transform;
		
		// rightBackUp transform
		AddPartToBox("Prefabs/DIY/UpwardArrow", 
			new Vector3(-0.067f,-0.065f,-0.01f), 
			new Vector3(0,180,0), 
			new Vector3(0.09941286f,0.09941286f,0.09941286f), 
			rightBackUp);
		
		// leftBackUp transform
		AddPartToBox("Prefabs/DIY/UpwardArrow", 
			new Vector3(0.0586586f,-0.065f,-0.01f), 
			new Vector3(0,180,0), 
			new Vector3(0.09941286f,0.09941286f,0.09941286f), 
			leftBackUp);
		
		// leftBackDown transform
		AddPartToBox("Prefabs/DIY/Recycle", 
			new Vector3(0.06f,0.058f,-0.01f), 
			new Vector3(0,180,0), 
			new Vector3(0.08918609f,0.08918609f,0.08918609f), 
			leftBackDown);
		
		// rightBackDown transform
		AddPartToBox("Prefabs/DIY/Barcode", 
			new Vector3(-0.1356585f,0.109f,-0.01f), 
			new Vector3(0,180,-18.17416f), 
			new Vector3(0.1840117f,0.1840119f,0.1840119f), 
			rightBackDown);
	}
	
	private IEnumerator Start()
	{
		// Without the controller there is no readiness flag or DIY data, so the component removes
		// itself and logs a critical error.
		DecorationItemController dic = GetComponent<DecorationItemController>();
		if(dic == null)
		{
			Destroy(this);
			SingletonComponent<LogManager>.Instance.logError("DecorationDIY script is on an incompatible object", LogPriority.Critical, "DecorationDIY", "Start");
			yield break;
		}

		yield return new WaitUntil(() => dic.isReady);

		// Only a DIY item still awaiting completion goes on; plain items and finished DIY items
		// keep their mesh.
		if(!dic.decorationDetails.IsDoItYourselfItem || dic.decorationDetails.IsDoItYourselfItem && dic.isDIYComplete)
		{
			Destroy(this);
			yield break;
		}

		yield return new WaitUntil(() => dic.isReady);
		MeshFilter mf = GetComponent<MeshFilter>() as MeshFilter;
		Mesh selfMesh = mf.mesh;
		Vector3 posVec = selfMesh.bounds.size;
		
		Mesh newMesh = new Mesh();
		
		// There are four vertices per face, each at plus or minus half the bounds size, so the box
		// is centred on the local origin; no -z face is built, so that side stays open.
		Vector3[] newMeshVertices = new Vector3[]{
		    //front
		    new Vector3(-posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, -posVec.y/2, posVec.z/2),
		    new Vector3(-posVec.x/2, -posVec.y/2, posVec.z/2),
		    //left
		    new Vector3(-posVec.x/2, posVec.y/2, -posVec.z/2),
		    new Vector3(-posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(-posVec.x/2, -posVec.y/2, posVec.z/2),
		    new Vector3(-posVec.x/2, -posVec.y/2, -posVec.z/2),
		    //right
		    new Vector3(posVec.x/2, posVec.y/2, -posVec.z/2),
		    new Vector3(posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, -posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, -posVec.y/2, -posVec.z/2),
		    //top
		    new Vector3(-posVec.x/2, posVec.y/2, -posVec.z/2),
		    new Vector3(-posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, posVec.y/2, -posVec.z/2),
		    //bottom
		    new Vector3(-posVec.x/2, -posVec.y/2, -posVec.z/2),
		    new Vector3(-posVec.x/2, -posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, -posVec.y/2, posVec.z/2),
		    new Vector3(posVec.x/2, -posVec.y/2, -posVec.z/2)
		};
		
		newMesh.vertices = newMeshVertices;
		
		int xRepeat = 30;
		int yRepeat = 10;
		
		Vector2[] newUvs = new Vector2[newMeshVertices.Length];
	
		//side uvs
		for(int i=0;i<newUvs.Length-8;i++)
		{
			// The first twelve vertices (front, left, right) map (x+z)*30 to u and y*10 to v, so
			// the texture tiles; for a 1x1x1 box, vertex 0 at (-0.5,0.5,0.5) gets (0,5) and vertex
			// 1 at (0.5,0.5,0.5) gets (30,5).
			newUvs[i] = new Vector2((newMeshVertices[i].x + newMeshVertices[i].z)*xRepeat,
				(newMeshVertices[i].y*yRepeat));
		}
		
		//top and bottom uvs
		for(int i=newUvs.Length-8;i<newUvs.Length;i++)
		{
			// The last eight vertices (top, bottom) fold z into v instead: u = x*30, v = (y+z)*10.
			newUvs[i] = new Vector2((newMeshVertices[i].x*xRepeat),
				(newMeshVertices[i].y + newMeshVertices[i].z)*yRepeat);
		}
		
		newMesh.uv = newUvs;
		
		// Index order sets the winding that decides which side of each triangle faces outward;
		// swapping two indices flips that face.
		newMesh.triangles = new int[] {
			//front
			2,1,0, 0,3,2,
			//left
			6,5,4, 4,7,6,
			//right
			10,11,8, 8,9,10,
			//top
			14,15,12, 12,13,14,
			//bottom
			18,17,16, 16,19,18};
		
		//set mesh
		mf.mesh = newMesh;
		// Bounds and normals are rebuilt from the new vertices, and DecorateBox reads these bounds
		// to place its anchors.
		mf.mesh.RecalculateBounds();
		mf.mesh.RecalculateNormals();
		
		DecorateBox();
		
		// Last step of DIY
		Destroy(this);
	}
}
