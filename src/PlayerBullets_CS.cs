/*
 * Spawns up to six configured bullet prefabs as children of this object when play starts, placing
 * each at its local offset and setting its damage and horizontal speed. Each clone is then scaled
 * with MultiplyPower(1.1f). The six slots are separate fields handled the same way, and an empty
 * prefab slot is skipped everywhere. In the editor the component only keeps total equal to the
 * summed slot damage. In play mode it destroys its own GameObject once it has no child transforms
 * left, so the group lives only as long as its spawned bullets stay attached.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerBullets_CS : MonoBehaviour {

  	[Header ("BULLET 1 ****************************************************")]
	public PlayerBullet_CS bullet_1;
	/// <summary>
	/// Copied to the clone only when greater than zero; zero or a negative value leaves the
	/// prefab's own damage in place. It is still added to total and GetBulletPower whenever the
	/// slot has a prefab.
	/// </summary>
	public int bullet_1_damage;
	/// <summary>
	/// Always copied to the clone, so 0 here overwrites whatever horizontal speed the prefab had.
	/// </summary>
	public float bullet_1_velocity_x;
	/// <summary>
	/// Local offset from this transform, because each clone is parented to it.
	/// </summary>
	public Vector2 bullet_1_Pos;				

	[Header ("BULLET 2 ****************************************************")]
	public PlayerBullet_CS bullet_2;
	public int bullet_2_damage;
	public float bullet_2_velocity_x;
	public Vector2 bullet_2_Pos;

	[Header ("BULLET 3 ****************************************************")]
	public PlayerBullet_CS bullet_3;
    public int bullet_3_damage;
	public float bullet_3_velocity_x;
	public Vector2 bullet_3_Pos;	

	[Header ("BULLET 4 ****************************************************")]
	public PlayerBullet_CS bullet_4;
	public int bullet_4_damage;
	public float bullet_4_velocity_x;
	public Vector2 bullet_4_Pos;

	[Header ("BULLET 5 ****************************************************")]
	public PlayerBullet_CS bullet_5;
	public int bullet_5_damage;
	public float bullet_5_velocity_x;
	public Vector2 bullet_5_Pos;			

	[Header ("BULLET 6 ****************************************************")]
	public PlayerBullet_CS bullet_6;
	public int bullet_6_damage;
	public float bullet_6_velocity_x;
	public Vector2 bullet_6_Pos;
		
	[Header ("TOTAL ****************************************************")]
	public int total;

	void Start() {

		// ExecuteInEditMode makes Start run in the editor too; without this return, clones would
		// be spawned into the edited scene.
		if (!Application.isPlaying) {
			return;
		}

		if(bullet_1 != null)
		{
			// Parenting to this transform makes the clone count as a child, which Update relies on
			// before destroying the group.
			PlayerBullet_CS bulletInstance = Instantiate(bullet_1, transform);
			bulletInstance.transform.localPosition = bullet_1_Pos;
            if(bullet_1_damage > 0) {
                bulletInstance.damage = bullet_1_damage;
            }
            bulletInstance.velocity_x = bullet_1_velocity_x;
            // Runs last in each block, after damage and velocity_x have been set on the clone.
            bulletInstance.MultiplyPower(1.1f);
         }

		if(bullet_2 != null)
		{
			PlayerBullet_CS bulletInstance = Instantiate(bullet_2, transform);
			bulletInstance.transform.localPosition = bullet_2_Pos;
            if(bullet_2_damage > 0) {
                bulletInstance.damage = bullet_2_damage;
            }      
            bulletInstance.velocity_x = bullet_2_velocity_x;
            bulletInstance.MultiplyPower(1.1f);
		}

		if(bullet_3 != null)
		{
			PlayerBullet_CS bulletInstance = Instantiate(bullet_3, transform);
			bulletInstance.transform.localPosition = bullet_3_Pos;
            if(bullet_3_damage > 0) {
                bulletInstance.damage = bullet_3_damage;
            }
            bulletInstance.velocity_x = bullet_3_velocity_x;
            bulletInstance.MultiplyPower(1.1f);
		}

		if(bullet_4 != null)
		{
			PlayerBullet_CS bulletInstance = Instantiate(bullet_4, transform);
			bulletInstance.transform.localPosition = bullet_4_Pos;
            if(bullet_4_damage > 0) {
                 bulletInstance.damage = bullet_4_damage;
            }      
            bulletInstance.velocity_x = bullet_4_velocity_x;
            bulletInstance.MultiplyPower(1.1f);
		}

		if(bullet_5 != null)
		{
			PlayerBullet_CS bulletInstance = Instantiate(bullet_5, transform);
			bulletInstance.transform.localPosition = bullet_5_Pos;
            if(bullet_5_damage > 0) {
                bulletInstance.damage = bullet_5_damage;
            }      
            bulletInstance.velocity_x = bullet_5_velocity_x;
            bulletInstance.MultiplyPower(1.1f);

		}

		if(bullet_6 != null)
		{
			PlayerBullet_CS bulletInstance = Instantiate(bullet_6, transform);
			bulletInstance.transform.localPosition = bullet_6_Pos;
            if(bullet_6_damage > 0) {
                bulletInstance.damage = bullet_6_damage;
            }
            bulletInstance.velocity_x = bullet_6_velocity_x;
            bulletInstance.MultiplyPower(1.1f);
		}

    }

    /// <summary>
    /// Writes velocity_y on the slot prefab references themselves, which are the objects Start
    /// clones, not on the spawned clones; empty slots are skipped.
    /// </summary>
    public void SetVelocity(float velocity) {
        if(bullet_1 != null)
        {
            bullet_1.velocity_y = velocity;
         }

        if(bullet_2 != null)
        {
            bullet_2.velocity_y = velocity;
        }

        if(bullet_3 != null)
        {
            bullet_3.velocity_y = velocity;
        }

        if(bullet_4 != null)
        {
            bullet_4.velocity_y = velocity;
        }

        if(bullet_5 != null)
        {
            bullet_5.velocity_y = velocity;
        }

        if(bullet_6 != null)
        {
            bullet_6.velocity_y = velocity;
        }  
    }

    /// <summary>
    /// Example: slot 1 with damage 2 and slot 3 with damage 5 assigned, slot 2 with damage 4 but no
    /// prefab, gives 2 + 5 = 7.
    /// </summary>
    public int GetBulletPower() {

        return (bullet_1 != null ? bullet_1_damage : 0) + (bullet_2 != null ? bullet_2_damage : 0 ) + (bullet_3 != null ? bullet_3_damage : 0 ) + (bullet_4 != null ? bullet_4_damage : 0 ) + (bullet_5 != null ? bullet_5_damage : 0 ) + (bullet_6 != null ? bullet_6_damage : 0 );
    }

     void Update() {

         if (!Application.isPlaying) {
             
            total = (bullet_1 != null ? bullet_1_damage : 0) + (bullet_2 != null ? bullet_2_damage : 0 ) + (bullet_3 != null ? bullet_3_damage : 0 ) + (bullet_4 != null ? bullet_4_damage : 0 ) + (bullet_5 != null ? bullet_5_damage : 0 ) + (bullet_6 != null ? bullet_6_damage : 0 );
         }
         else {
             // If no slot had a prefab, Start spawned nothing, so the object is destroyed on its
             // first play-mode Update.
             if(gameObject.transform.childCount == 0) {
                 Destroy(gameObject);
             }
         }
	}
    
}
