/*
 * Options screen with no behaviour beyond its ViewScreen base.
 */
using QuaviTro;
using UnityEngine;

public class OptionsScreen : ViewScreen 
{

}
