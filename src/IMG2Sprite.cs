using UnityEngine;
using System.IO;

public class IMG2Sprite {

	public static Sprite LoadNewSprite(string FilePath, float PixelsPerUnit = 100.0f) {
		
		 // Load a PNG or JPG image from disk to a Texture2D, assign this texture to a new sprite and return its reference
		
		Texture2D texture = new Texture2D(2, 2);
		
		Texture2D spriteTexture = LoadTexture(FilePath, texture);
		if (spriteTexture == null) {
			return null;
		}

		return Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0), PixelsPerUnit);
	}
	
	public static Texture2D LoadTexture(string FilePath, Texture2D Tex2D) {
		
		// Load a PNG or JPG file from disk to a Texture2D
		// Returns null if load fails
		
		if (File.Exists(FilePath)) {
			byte[] FileData = File.ReadAllBytes(FilePath);
			// LoadImage resizes the texture to the image, so the 2x2 starting size does not
			// matter.
			Tex2D.LoadImage(FileData); 	// This will auto-resize the texture dimensions
			return Tex2D;
		}
		Debug.LogError("could not load texture " + FilePath);
		// Callers must check for null; LoadNewSprite then returns null as well.
		return null; // Return null if load failed
	}


}
