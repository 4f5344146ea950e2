/*
 * Caches fixed-size pedigree records as files in a temporary cache folder, one file per XOR-masked
 * horse id. The constructor creates the folder and sums existing file sizes into size_. save and
 * load build the same path through getMasked and getFilePath, and save calls shrink first when one
 * more record would pass MaxSize.
 */
using System.IO;
using UnityEngine;

public class Cache {
	const long MaxSize = 1024 * 256;

	string directory_;
	/// <summary>
	/// Running byte total. Each save adds 1418; shrink recomputes it from the remaining files.
	/// </summary>
	long size_;
	DirectoryInfo directoryInfo_;

	public Cache()
	{
		string str = Application.temporaryCachePath;
		var sb = GameStatic.getTempStrBuilder();
		sb.AppendFormat("{0}/pcache/", str);
		directory_ = sb.ToString();

		try{
			if(Directory.Exists(directory_))
				directoryInfo_ = new DirectoryInfo(directory_);
			else
				directoryInfo_ = Directory.CreateDirectory(directory_);
		}catch{
		}

		if(directoryInfo_ != null){
			try{
				var files = directoryInfo_.GetFiles();
				foreach(var i in files)
					size_ += i.Length;
			}catch{
			}
		}
	}

	static bool compare(FileInfo f0, FileInfo f1)
	{
		return f0.LastAccessTime < f1.LastAccessTime;
	}

	static ulong getMasked(ulong horseId)
	{
		horseId ^= 3569067267177299883uL;
		return horseId;
	}

	public string getFilePath(ulong maskedId, bool retired)
	{
		var sb = GameStatic.getTempStrBuilder();
		sb.AppendFormat("{0}/{1}", directory_, maskedId);
		return sb.ToString();
	}

	public void save(ulong horseId, bool retired, _NetTask.PedigreeData data)
	{
		if(directory_ == null)
			return;

		// Every record is 1418 bytes. With MaxSize 262144, 184 records fit and the 185th save
		// shrinks first.
		long cachedSize = size_ + 1418;

		if(MaxSize < cachedSize)
			shrink();
			
		ulong masked = getMasked(horseId);
		var filePath = getFilePath(masked, retired);
		try{
			File.WriteAllBytes(filePath, data.ToArray());
			size_ += 1418;
		}catch{
		}
	}

	public void load(ulong horseId, bool retired, out _NetTask.PedigreeData data)
	{
		data = null;
		if(directory_ == null)
			return;

		ulong masked = getMasked(horseId);
		var filePath = getFilePath(masked, retired);
		try{
			byte[] byteArr = File.ReadAllBytes(filePath);
			// A file of any other length counts as a miss and leaves data null.
			if(byteArr.Length != 1418)
				return;
			data = new _NetTask.PedigreeData();
			data.FromArray(byteArr);
		}catch{
		}
	}

	void shrink()
	{
		if(directoryInfo_ == null)
			return;

		try{
			var fileInfo_ = directoryInfo_.GetFiles();
			Sort.introsort(fileInfo_, fileInfo_.Length, compare);
		
			// After compare orders earlier LastAccessTime first, the first half is deleted; with 5
			// files, 2 go.
			int len = fileInfo_.Length / 2;
			for(int i = 0;i < len;++i){
				fileInfo_[i].Delete();
			}

			size_ = 0;
			for(int i = len;i < fileInfo_.Length;++i)
				size_ += fileInfo_[i].Length;

		}catch{
		}
	}
}
