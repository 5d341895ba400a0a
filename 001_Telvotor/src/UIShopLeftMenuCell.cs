/*
 * Empty UICell subclass; all its behaviour comes from the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopLeftMenuCell : UICell 
{

	

}
