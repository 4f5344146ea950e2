/*
 * Defines the stages a request passes through: waiting, reading, done.
 */
using UnityEngine;
using System.Net.Security;

namespace HTTP
{
	public enum RequestState
	{
		Waiting, Reading, Done
	}
}
