/*
 * Plays the shatter effect for a destroyed block on a pooled object. It first puts the photo and
 * back buttons into their disable window, and it does nothing while a screenshot is being taken or
 * after the player has pressed back. Then it resets and tints the block's prebuilt shard
 * grandchildren, plays the next of three break sounds, spawns two particle effects over the next
 * frames, shrinks the shards away and returns the object to the pool.
 */
using UnityEngine;
using System.Collections;

public class BlockExplosion : MonoBehaviour {

	public Block block;

    /// <summary>
    /// Static, so the break sounds rotate across all explosions: blockBreak1, blockBreak2,
    /// blockBreak0, blockBreak1, and so on.
    /// </summary>
    private static int blockSoundIndex;

    /// <summary>
    /// Shard transforms and their rest positions, stored in matching order and reused each time the
    /// pooled object explodes.
    /// </summary>
    private ArrayList shards = new ArrayList();
    private ArrayList positions = new ArrayList();
    private void UpdateBlockShards() {
        // A non-empty list means the shards were gathered on an earlier explosion; only
        // grandchildren tagged ShatteredBlockShard are collected.
        if (shards.Count > 0) {
            return;
        }
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform child = this.transform.GetChild(i);
            for (int j = 0; j < child.childCount; j++) {
                Transform grandchild = child.GetChild(j);
                if (grandchild.tag == "ShatteredBlockShard") {
                    shards.Add(grandchild);
                    positions.Add(grandchild.transform.localPosition);
                }
            }
        }
    }

    public Vector2 UVoffsetForColor(int color) {
        //Note! Hardcoded number of colors
        color--; //since blocks have darkgray as zero;
        float x = (color % 2) * 0.5f;
        float y = -0.75f;
        if (color > 5) {
            y = 0;
        }
        else if (color > 3) {
            y = -0.25f;
        }
        else if (color > 1) {
            y = -0.5f;
        }
        return new Vector2(x, y);
    }

    public void Explode() {
        
        // Returns early while a screenshot is being captured or after back was pressed; the
        // didClickBack check keeps DisableTemporarily from cancelling the pending exit save.
        if (GameObject.Find("PhotoButton")) {
            PhotoButton photoButton = GameObject.Find("PhotoButton").GetComponent<PhotoButton>();
            if (photoButton.isTakingScreenshot) {
                return;
            }
            photoButton.DisableTemporarily();
        }
        if (GameObject.Find("QuitButton")) {
            BackButton backButton = GameObject.Find("QuitButton").GetComponent<BackButton>();
            if (backButton.didClickBack) {
                return;
            }
            backButton.DisableTemporarily();
        }


        UpdateBlockShards();
        // Block types count from 1 while palette slots count from 0, hence the shift;
        // colorForBlockType clamps any value out of range.
        Color color = World.Instance.colorForBlockType(block.type-1);

        int i = 0;
        foreach (Transform shard in shards) {
            // Puts shards moved and shrunk by an earlier explosion of this pooled object back at
            // their rest position and full size.
            shard.localPosition = (Vector3) positions[i];
            shard.localScale = Vector3.one;
            shard.renderer.materials[1].color = color;
            i++;
        }
        blockSoundIndex = (blockSoundIndex + 1) % 3;
        AudioManager.Play("blockBreak" + blockSoundIndex);

        // Stopping first makes a repeat explosion restart the shrink instead of running two
        // shrinks at once.
        StopAllCoroutines();
        StartCoroutine(ScaleDown());
            
    }

	

	private IEnumerator ScaleDown () {
		yield return new WaitForEndOfFrame();

        Color color = World.Instance.colorForBlockType(block.type - 1);

        GameObject particle1 = (GameObject) Instantiate(Resources.Load("Particles/BlockManDestroyParticle1", typeof(GameObject)));
        particle1.particleSystem.renderer.material.color = color;
        particle1.transform.position = transform.position + Vector3.up;

        yield return new WaitForEndOfFrame();

        GameObject particle2 = (GameObject) Instantiate(Resources.Load("Particles/BlockManDestroyParticle2", typeof(GameObject)));
        particle2.transform.position = transform.position + Vector3.up;

        yield return new WaitForEndOfFrame();

        float scale = 1f;
		while (scale > 0.01f) {
            // Shrinks by one unit of scale per second, so the shards vanish about one second after
            // the particles appear.
            scale -= 1f * Time.smoothDeltaTime;
            foreach (Transform t in shards) {
                t.localScale = Vector3.one*scale;
            }
			yield return new WaitForEndOfFrame();
		}
        // Handed back to the pool instead of destroyed, which is why the shard lists are kept for
        // the next use.
        ObjectPool.instance.PoolObject(gameObject);
	}
}
