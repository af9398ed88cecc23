using UnityEngine;

// A dropped block: it falls to its height in its cell, or onto what the column holds when it lands,
// becomes a world block there and goes back to the pool.
public class CraneBlock : MonoBehaviour {
	public Block block;
	public int height;

	private bool falling;
	private float speed;

	public void Drop() {
		Vector3 position = World.Instance.blockCoordinatesForWorldPosition(transform.position);
		position.x += 0.5f;
		position.z += 0.5f;
		// Starts at least one unit above its place so the fall shows.
		position.y = Mathf.Max(transform.position.y, height + 1);
		transform.position = position;
		if (renderer != null) {
			renderer.material.color = World.Instance.colorForBlockType(block.type - 1);
		}
		speed = 0;
		falling = true;
	}

	void Update() {
		if (!falling) {
			return;
		}
		speed += 20f * Time.deltaTime;
		Vector3 position = transform.position;
		height = Mathf.Max(height, World.Instance.blockHeightForPosition(position));
		position.y = Mathf.Max(position.y - speed * Time.deltaTime, height);
		transform.position = position;
		if (position.y > height) {
			return;
		}
		falling = false;
		World.Instance.addBlockAtPosition(position, block.type, height);
		ObjectPool.instance.PoolObject(gameObject);
	}
}
