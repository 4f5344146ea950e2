/*
 * Looks up or downloads user icons by ID and hands each result to a callback. downloadIcon answers
 * at once for an ID of 0, an empty name or a cached icon. Otherwise it runs procDowloadIcon, which
 * optionally waits, sends a GET built from the user name, polls every frame until done, and then
 * updates the cache by status. IconCache checks the shared IconCaches first, then its own fixed
 * table of up to 16 entries.
 */
using System.Collections;
using UnityEngine;
using _NetTask;

public class MatchIconDownloader : MonoBehaviour
{
	public MatchIconDownloader.IconCache iconCache_ = new MatchIconDownloader.IconCache();
	
	public Texture2D findIcon(uint userID)
	{
		return this.iconCache_.findIcon(userID);
	}
	
	public void downloadIcon(uint userID, string userName, MatchIconDownloader.OnIconDownloaded onIconDownloaded, float waitTime)
	{
		// Invalid requests still get the callback, with a null icon.
		if (userID == 0u || string.IsNullOrEmpty(userName))
		{
			onIconDownloaded(userID, null);
			return;
		}
		Texture2D texture2D = this.findIcon(userID);
		if (null != texture2D)
		{
			onIconDownloaded(userID, texture2D);
			return;
		}
		base.StartCoroutine(this.procDowloadIcon(userID, userName, onIconDownloaded, waitTime));
	}
	
	protected IEnumerator procDowloadIcon(uint userID, string userName, MatchIconDownloader.OnIconDownloaded onIconDownloaded, float waitTime)
	{
		// Delays of 0.01 s or less skip the wait.
		if (0.01f < waitTime)
		{
			yield return new WaitForSeconds(waitTime);
		}
		HTTP.Request request = IconCacheUpdater.createGetRequest(userName);
		request.Send();
		do
		{
			yield return null;
		}
		while (!request.isDone);
		if (request.exception != null)
		{
			onIconDownloaded(userID, null);
		}
		else
		{
			Texture2D icon = null;
			int status = request.response.status;
			// A 304 leaves the cache unchanged and reports null. Other 200 to 399 responses are
			// decoded and cached if decoding yields a texture. A 404 drops any cached icon, and
			// any other status, for example 500, reports null without touching the cache.
			if (status == 304)
			{
			}
			else if (200 <= status && status < 400)
			{
				byte[] bytes = request.response.Bytes;
				icon = ObjectUtil.createIconTexture(bytes);
				if (icon)
				{
					this.iconCache_.addIconCache(userID, icon);
				}
			}
			else if (status == 404)
			{
				this.iconCache_.removeIconCache(userID);
			}
			onIconDownloaded(userID, icon);
		}
	}
	
	public Texture2D findIconCache(uint userID)
	{
		return this.iconCache_.findIconCache(userID);
	}
	
	public void removeIconCache(uint userID)
	{
		this.iconCache_.removeIconCache(userID);
	}
	
	public void addIconCache(uint userID, Texture2D icon)
	{
		this.iconCache_.addIconCache(userID, icon);
	}
	
	public class IconCache
	{
		/// <summary>
		/// Only the first numIconCacheEntries_ slots are in use; slots past it are kept cleared.
		/// </summary>
		private int numIconCacheEntries_;
		private MatchIconDownloader.IconCache.IconCacheEntry[] iconCacheEntries_ = new MatchIconDownloader.IconCache.IconCacheEntry[16];
		
		public IconCache()
		{
		}
		
		public Texture2D findIcon(uint userID)
		{
			IconCaches iconCaches = IconCaches.instance;
			Texture2D texture2D = iconCaches.findIcon(userID);
			if (null != texture2D)
			{
				return texture2D;
			}
			texture2D = this.findIconCache(userID);
			return texture2D;
		}
		
		public Texture2D findIconCache(uint userID)
		{
			int i = 0;
			int entryCount = this.numIconCacheEntries_;
			while (i < entryCount)
			{
				if (this.iconCacheEntries_[i].userID_ == userID)
				{
					return this.iconCacheEntries_[i].icon_;
				}
				i++;
			}
			return null;
		}
		
		public void removeIconCache(uint userID)
		{
			int i = 0;
			int entryCount = this.numIconCacheEntries_;
			while (i < entryCount)
			{
				if (this.iconCacheEntries_[i].userID_ == userID)
				{
					// Later entries shift left one slot and the vacated last slot is cleared, so
					// used slots stay contiguous.
					for (int j = i + 1; j < this.numIconCacheEntries_; j++)
					{
						this.iconCacheEntries_[j - 1] = this.iconCacheEntries_[j];
					}
					this.numIconCacheEntries_--;
					this.iconCacheEntries_[this.numIconCacheEntries_].userID_ = 0u;
					this.iconCacheEntries_[this.numIconCacheEntries_].icon_ = null;
					break;
				}
				i++;
			}
		}
		
		public void addIconCache(uint userID, Texture2D icon)
		{
			// A null icon is ignored, so a failed decode never creates an entry.
			if (null == icon)
			{
				return;
			}
			int i = 0;
			int entryCount = this.numIconCacheEntries_;
			while (i < entryCount)
			{
				if (this.iconCacheEntries_[i].userID_ == userID)
				{
					this.iconCacheEntries_[i].icon_ = icon;
					return;
				}
				i++;
			}
			// An existing ID is updated even when the table is full, but a new ID is dropped once
			// 16 entries are in use.
			if (16 <= this.numIconCacheEntries_)
			{
				return;
			}
			this.iconCacheEntries_[this.numIconCacheEntries_].userID_ = userID;
			this.iconCacheEntries_[this.numIconCacheEntries_].icon_ = icon;
			this.numIconCacheEntries_++;
		}
		
		private struct IconCacheEntry
		{
			public uint userID_;
			public Texture2D icon_;
		}
	}
	
	public delegate void OnIconDownloaded(uint userID, Texture2D icon);
}
