/*
 * Spawns the ShoppingCart prefab at the caster's position and facing, at height 1.1, and gives it
 * the emitter so the cart follows that player.
 */
using UnityEngine;

public class XXACart : MonoBehaviour, ICombinationBase
{
    public void Cast(GameObject emitter)
    {
        GameObject cart = Instantiate(Resources.Load("ShoppingCart", typeof(GameObject))) as GameObject;
        cart.transform.position = new Vector3(transform.position.x, 1.1f, transform.position.z);
        cart.transform.rotation = transform.rotation;
        cart.GetComponent<ShoppingCartScript>().Emitter = emitter;
        
    }

    public override string ToString()
    {
        return "XXACart";
    }
}
