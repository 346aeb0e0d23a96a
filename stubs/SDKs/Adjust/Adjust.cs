// Stand-in for the Adjust Unity SDK (namespace com.adjust.sdk): Adjust.start with an AdjustConfig built through the
// setters the game calls. No attribution server is reached; each start is recorded with its config (token,
// environment) and logged (through the config's log delegate when one is set, as the SDK logs); the other settings
// change nothing here and are not kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}

	public enum AdjustLogLevel
	{
		Info
	}

	public class AdjustConfig
	{
		public string AppToken { get; private set; }
		public AdjustEnvironment Environment { get; private set; }
		public Action<string> LogDelegate { get; private set; }

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			AppToken = appToken;
			Environment = environment;
		}

		public void setEventBufferingEnabled(bool enabled) { }
		public void setSendInBackground(bool enabled) { }
		public void setLaunchDeferredDeeplink(bool launch) { }
		public void setLogLevel(AdjustLogLevel level) { }
		public void setLogDelegate(Action<string> logDelegate) { LogDelegate = logDelegate; }
	}

	public static class Adjust
	{
		// Every config the game started the SDK with, in order.
		public static readonly List<AdjustConfig> StartedConfigs = new List<AdjustConfig>();

		public static void start(AdjustConfig config)
		{
			StartedConfigs.Add(config);
			string message = "Adjust.start token " + config.AppToken + " environment " + config.Environment;
			if (config.LogDelegate != null)
				config.LogDelegate(message);
			else
				Debug.Log(message);
		}
	}
}
