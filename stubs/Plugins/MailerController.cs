// Stand-in for the native mail composer plug-in's controller: plain.
using UnityEngine;
public class MailerController : MonoBehaviour { }
