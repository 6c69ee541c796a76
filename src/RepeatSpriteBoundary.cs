using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatSpriteBoundary : MonoBehaviour {
	
	private SpriteRenderer sprite;
	
	void Awake() {
		sprite = this.GetComponent<SpriteRenderer>();
		//Get Size of sprite
		Vector2 spriteSize = new Vector2(sprite.bounds.size.x/transform.localScale.x, sprite.bounds.size.y/transform.localScale.y);
		//Create a new GameObject to store multiple sprite renderers
		GameObject spriteSpawn = new GameObject();
		SpriteRenderer currentSprite = spriteSpawn.AddComponent<SpriteRenderer>();
		//Set Position of sprite renderer
		spriteSpawn.transform.position = transform.position;
		currentSprite.sprite = sprite.sprite;
		currentSprite.sortingOrder = sprite.sortingOrder;
		
		//Keep adding a new sprite renderer to cover the combined size of the provided sprite
		for(int y = 0;y*spriteSize.y<Mathf.Round(sprite.bounds.size.y);y++) {
			for(int x = 0;x*spriteSize.x<Mathf.Round(sprite.bounds.size.x);x++) {
				GameObject tile = GameObject.Instantiate(spriteSpawn);
				tile.transform.position = transform.position - new Vector3(spriteSize.x*x,spriteSize.y*y,0);
				// Tiles are parented after positioning, so they keep their world positions.
				tile.transform.parent = transform;
			}
		}
		//Remove the cache object
		GameObject.Destroy(spriteSpawn);
		//Disable this SpriteRenderer
		sprite.enabled = false;
	}
}
