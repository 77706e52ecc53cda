/*
 * Handles pizzas hitting the opening. An open window marks the pizza delivered and notifies its
 * person; a closed one hides the person through Cleanup. The state comes from mWindow, but the
 * calls go to the parent's Window.
 */
using UnityEngine;

public class WindowOpening : MonoBehaviour
{
    public Window mWindow;

    public void OnCollisionEnter(Collision collision)
    {
        Pizza pizza = collision.gameObject.GetComponent<Pizza>();

        if (pizza != null)
        {
            if (mWindow.CurrentWindowState == Window.WindowState.Open)
            {
                pizza.Delivered = true;
                gameObject.transform.parent.GetComponent<Window>().PizzaDelivered();
            }
            else
            {
                gameObject.transform.parent.GetComponent<Window>().HidePerson(false);
            }
        }
    }
}
