/*
 * Downloads two bundle files over HTTP into the temporary cache folder, one after the other, and
 * then loads each as an AssetBundle. The caller sets paths with initialize(), calls start() or
 * restart(), then calls update() every frame; update() drives procDownload() while the state is
 * Download and procLoadScene() while it is LoadScene. start() looks at what is already on disk and
 * either resumes the first file with a Range request, starts the second file, goes straight to
 * loading, or deletes everything and starts over. progress_ counts bytes across both files and is
 * checked against fixed sizes: 92201842 for the first file and 10925590 for the second, which add
 * up to total_. dlPhase records how far the chain has got and picks which file update() loads; any
 * failure sets state Error and a Status code.
 */
using System;
using System.IO;
using HTTP;
using UnityEngine;

public class Downloader
{
    public Downloader.State getState()
    {
        return this.state_;
    }

    public Downloader.Status getStatus()
    {
        return this.status_;
    }

    public int getTotal()
    {
        return (int)this.total_;
    }

    public int getDownloaded()
    {
        return (int)this.progress_;
    }

    /// <summary>
    /// Returns 0 until a download has set total_; for example 51563716 of 103127432 bytes gives
    /// 0.5.
    /// </summary>
    public float getProgress()
    {
        return (this.total_ <= 0L) ? 0f : ((float)this.progress_ / (float)this.total_);
    }

    public float getLoadProgress()
    {
        if (this.www_ != null)
        {
            return this.www_.progress;
        }

        return 0f;
    }

    /// <summary>
    /// Measures the bytes already on disk to choose the next step. Opening in Append mode puts
    /// Position at the end of the file, so Position is that file's length. For dlNo 1 the second
    /// file's length is added to the first, so progress_ is the combined size.
    /// </summary>
    private void tryLoadSceneOrResume(int dlNo)
    {
        this.progress_ = 0L;
        try
        {
            this.file_ = File.Open(this.path_, FileMode.Append, FileAccess.Write);
            this.progress_ += this.file_.Position;
            if (dlNo == 1)
            {
                this.release(ref this.file_);
                this.file_ = File.Open(this.pathHS_, FileMode.Append, FileAccess.Write);
                this.progress_ += this.file_.Position;
            }
        }
        catch
        {
            this.setError(Downloader.Status.Error_OpenAppend);
            return;
        }

        // The first file is complete only at exactly 92201842 bytes; a longer file is treated as
        // corrupt, so everything is deleted and downloaded again from the start.
        if (92201842L <= this.progress_ && dlNo == 0)
        {
            if (this.progress_ != 92201842L)
            {
                this.release(ref this.file_);
                this.cleanResources();
                this.initDownload(0);
            }
            else
            {
                this.release(ref this.file_);
                this.dlPhase++;
                this.initDownload(1);
            }
        }
        else if (92201842L > this.progress_ && dlNo == 0)
        {
            this.initResume(this.uri_);
        }
        else if (10925590L <= this.progress_ - 92201842L && dlNo >= 1)
        {
            if (this.progress_ - 92201842L != 10925590L)
            {
                this.release(ref this.file_);
                this.cleanResources();
                this.initDownload(1);
            }
            else
            {
                this.initLoadScene(0);
            }
        }
        else
        {
            this.release(ref this.file_);
            this.cleanResources();
            this.initDownload(0);
        }
    }

    public void initialize()
    {
        this.path_ = Application.temporaryCachePath + "/docmdev0.obb";
        this.pathHS_ = Application.temporaryCachePath + "/docmdevHS0.obb";
        this.uri_ = "https://dl.example/doc/docmdev0.obb";
        this.uriHS_ = "https://dl.example/doc/docmdevHS0.obb";
        this.dlPhase = 0;
    }

    /// <summary>
    /// If the second file exists but the first does not, existCache(0) is false, so the else branch
    /// deletes both files and starts from the first.
    /// </summary>
    public void start()
    {
        this.status_ = Downloader.Status.OK;
        if (this.existCache(0) && !this.existCache(1))
        {
            this.tryLoadSceneOrResume(0);
        }
        else if (this.existCache(0) && this.existCache(1))
        {
            this.tryLoadSceneOrResume(1);
        }
        else
        {
            this.cleanResources();
            this.initDownload(0);
        }
    }

    /// <summary>
    /// dlPhase is set to 0 before start() so the chain is numbered from the first file again.
    /// </summary>
    public void restart()
    {
        this.terminate();
        this.dlPhase = 0;
        this.start();
    }

    public void terminate()
    {
        this.release(ref this.request_);
        this.release(ref this.file_);
        this.release(ref this.www_);
    }

    public bool existCache(int dlNo)
    {
        string path;
        if (dlNo == 0)
        {
            path = this.path_;
        }
        else
        {
            path = this.pathHS_;
        }

        return File.Exists(path);
    }

    /// <summary>
    /// Drops the loaded scene and resource bundles, clears Unity's bundle cache, and deletes every
    /// docm*.obb file in the temporary cache folder. Errors while deleting are ignored, so files
    /// that are still open may stay on disk.
    /// </summary>
    public void cleanResources()
    {
        Downloader.assetBundleScenes_ = null;
        AssetBundleManager.setBundleResources(null);
        Caching.CleanCache();
        try
        {
            string[] fileSystemEntries = Directory.GetFileSystemEntries(Application.temporaryCachePath, "docm*.obb");
            if (fileSystemEntries != null)
            {
                foreach (string text in fileSystemEntries)
                {
                    File.Delete(text);
                }
            }
        }
        catch
        {
        }
    }

    private void release(ref FileStream file)
    {
        if (file != null)
        {
            file.Close();
            file.Dispose();
            file = null;
        }
    }

    /// <summary>
    /// Only drops the reference; nothing is called on the request itself.
    /// </summary>
    private void release(ref Request request)
    {
        request = null;
    }

    private void release(ref WWW www)
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// A time of 0.0001 s or less returns 0 instead of dividing by a value near zero.
    /// </summary>
    private long calcBytesPerSec(long bytes, float time)
    {
        if (time <= 0.0001f)
        {
            return 0L;
        }

        return (long)((float)bytes / time);
    }

    /// <summary>
    /// Both operands are long, so the quotient is truncated before the cast. For example,
    /// (103127432 - 8000000) / 2000000 gives 47, not 47.56.
    /// </summary>
    private float estimateRestTime(long length, long total, long bytesPerSec)
    {
        if (bytesPerSec <= 0L)
        {
            return 0f;
        }

        if (total <= length)
        {
            return 0f;
        }

        return (float)((total - length) / bytesPerSec);
    }

    private void setError(Downloader.Status status)
    {
        Debug.Log("DownLoader.cs::setError " + status);
        this.status_ = status;
        this.state_ = Downloader.State.Error;
    }

    /// <summary>
    /// Only the Download and LoadScene states do work; Ready, End and Error leave update() doing
    /// nothing.
    /// </summary>
    public void update()
    {
        Downloader.State state = this.state_;
        if (state != Downloader.State.Download)
        {
            if (state == Downloader.State.LoadScene)
            {
                // dlPhase 1 means the first bundle is loading and dlPhase 2 means the second;
                // procLoadScene moves it from 1 to 2.
                if (this.dlPhase == 1)
                {
                    this.procLoadScene(0);
                }
                else if (this.dlPhase == 2)
                {
                    this.procLoadScene(1);
                }
            }
        }
        else
        {
            this.procDownload();
        }
    }

    private void resetBuffer()
    {
        if (this.buffer_ == null)
        {
            this.buffer_ = new MemoryStream();
        }
        else
        {
            this.buffer_.SetLength(0L);
        }
    }

    /// <summary>
    /// dlNo 0 resets the counters; dlNo 1 keeps progress_ so it goes on counting past the first
    /// file. The file is opened with OpenWrite, which writes from the start, and total_ is set to
    /// the combined size of both files.
    /// </summary>
    private void initDownload(int dlNo)
    {
        string uri;
        string path;
        if (dlNo == 0)
        {
            path = this.path_;
            uri = this.uri_;
            this.progress_ = 0L;
            this.count_ = 0f;
            this.time_ = 0f;
            this.restTime_ = 0f;
        }
        else
        {
            path = this.pathHS_;
            uri = this.uriHS_;
        }

        this.state_ = Downloader.State.Download;
        this.resetBuffer();
        this.release(ref this.file_);
        try
        {
            this.file_ = File.OpenWrite(path);
        }
        catch
        {
            this.setError(Downloader.Status.Error_OpenWrite);
            return;
        }

        this.total_ = 103127432L;
        this.request_ = new Request("GET", uri, false);
        this.request_.Send();
    }

    /// <summary>
    /// Called once per frame. When the request finishes, the remaining bytes are written and the
    /// size is checked; before that, bytes are collected every 0.1 s.
    /// </summary>
    private void procDownload()
    {
        if (this.request_.exception != null)
        {
            this.setError(Downloader.Status.Error_Download);
            return;
        }

        this.time_ += Time.deltaTime;
        this.count_ += Time.deltaTime;
        if (this.request_.isDone)
        {
            if (this.request_.exception != null)
            {
                this.setError(Downloader.Status.Error_Download);
                return;
            }

            this.request_.response.takeBytes(this.buffer_);
            if (0L < this.buffer_.Length)
            {
                this.progress_ += this.buffer_.Length;
                try
                {
                    this.buffer_.WriteTo(this.file_);
                    this.buffer_.SetLength(0L);
                }
                catch
                {
                    this.setError(Downloader.Status.Error_WriteBytes);
                    return;
                }
            }

            this.restTime_ = 0f;
            int status = this.request_.response.status;
            // In phase 0 the first file must be exactly 92201842 bytes, which then starts the
            // second download. In later phases the bytes past that size must be exactly 10925590,
            // which starts loading.
            if (this.progress_ == 92201842L && this.dlPhase == 0)
            {
                this.dlPhase++;
                this.initDownload(1);
            }
            else if (this.progress_ != 92201842L && this.dlPhase == 0)
            {
                this.setError(Downloader.Status.Error_WrongSize);
            }
            else if (this.progress_ - 92201842L == 10925590L && this.dlPhase >= 1)
            {
                this.initLoadScene(0);
            }
            else
            {
                this.setError(Downloader.Status.Error_WrongSize);
            }
        }
        else if (0.1f <= this.count_)
        {
            // Subtracting 0.1 instead of resetting keeps the polling rate even; for example, 0.13
            // becomes 0.03.
            this.count_ -= 0.1f;
            if (this.request_.state != RequestState.Waiting)
            {
                this.request_.response.takeBytes(this.buffer_);
                // buffer_ is cleared only after a write, so less than WriteBlockSize (8192) bytes
                // stay in the buffer until a later tick or until the request completes.
                if (WriteBlockSize <= this.buffer_.Length)
                {
                    this.progress_ += this.buffer_.Length;
                    try
                    {
                        this.buffer_.WriteTo(this.file_);
                        this.buffer_.SetLength(0L);
                    }
                    catch
                    {
                        this.setError(Downloader.Status.Error_WriteBytes);
                        return;
                    }

                    // The speed is the average over the whole session, since both progress_ and
                    // time_ count up from when the download began.
                    this.bytesPerSec_ = this.calcBytesPerSec(this.progress_, this.time_);
                    this.restTime_ = this.estimateRestTime(this.progress_, this.total_, this.bytesPerSec_);
                }
            }
        }
    }

    /// <summary>
    /// Expects tryLoadSceneOrResume to have left file_ open in append mode with progress_ set to
    /// the bytes on disk. The Range header asks for bytes from progress_ through total_ - 1.
    /// </summary>
    private void initResume(string uri_)
    {
        this.state_ = Downloader.State.Download;
        if (this.file_ == null)
        {
            this.setError(Downloader.Status.Error_OpenAppend);
            return;
        }

        this.resetBuffer();
        this.total_ = 103127432L;
        this.count_ = 0f;
        this.time_ = 0f;
        this.restTime_ = 0f;
        this.request_ = new Request("GET", uri_, false);
        this.request_.AddHeader("Range", string.Format("bytes={0}-{1}", this.progress_, this.total_ - 1L));
        this.request_.Send();
    }

    private void initLoadScene(int dlNo)
    {
        if (this.dlPhase == 0)
        {
            this.dlPhase++;
        }

        this.state_ = Downloader.State.LoadScene;
        this.release(ref this.file_);
        this.release(ref this.www_);
        this.buffer_ = null;
        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
        string path;
        uint crc;
        if (dlNo == 0)
        {
            path = this.path_;
            crc = 1907778370u;
        }
        else
        {
            path = this.pathHS_;
            crc = 1062026506u;
        }

        this.www_ = WWW.LoadFromCacheOrDownload("file://" + path, 0, crc);
    }

    /// <summary>
    /// Waits for the WWW to finish. The first bundle goes to the static assetBundleScenes_ and then
    /// the second load starts; the second bundle goes to AssetBundleManager and sets the state to
    /// End. A load error stops the chain in the Error state.
    /// </summary>
    private void procLoadScene(int dlNo)
    {
        if (this.www_.isDone)
        {
            if (string.IsNullOrEmpty(this.www_.error))
            {
                if (dlNo == 0)
                {
                    Downloader.assetBundleScenes_ = this.www_.assetBundle;
                }
                else
                {
                    AssetBundleManager.assetBundleResourcesiOS = this.www_.assetBundle;
                }

                if (dlNo == 1)
                {
                    this.state_ = Downloader.State.End;
                }
            }
            else
            {
                this.setError(Downloader.Status.Error_LoadScene);
            }

            this.release(ref this.www_);
            if (dlNo == 0 && this.state_ != Downloader.State.Error)
            {
                this.dlPhase++;
                this.initLoadScene(1);
            }
        }
    }

    public bool existUnityCache(int dlNo)
    {
        string path;
        if (dlNo == 0)
        {
            path = this.path_;
        }
        else
        {
            path = this.pathHS_;
        }

        return Caching.IsVersionCached("file://" + path, 0);
    }

    private const int WriteBlockSize = 8192;

    public static AssetBundle assetBundleScenes_;

    private Downloader.State state_;

    private Downloader.Status status_;

    private string path_;

    private string pathHS_;

    private string uri_;

    private string uriHS_;

    /// <summary>
    /// 0 while the first file downloads, 1 during the second download and the first bundle load, 2
    /// while the second bundle loads.
    /// </summary>
    private int dlPhase;

    private MemoryStream buffer_;

    private FileStream file_;

    private Request request_;

    /// <summary>
    /// Combined expected size of both files; 92201842 + 10925590 = 103127432.
    /// </summary>
    private long total_;

    /// <summary>
    /// Bytes written so far for the current session, summed across both files.
    /// </summary>
    private long progress_;

    private long bytesPerSec_;

    /// <summary>
    /// Seconds since the last 0.1 s poll in procDownload.
    /// </summary>
    private float count_;

    private float time_;

    private float restTime_;

    private WWW www_;

    private long totalLength = 103127432L;

    public enum State
    {
        Ready,
        Download,
        Complate,
        LoadScene,
        End,
        Error
    }

    public enum Status
    {
        OK,
        Error_OpenAppend,
        Error_OpenWrite,
        Error_Download,
        Error_WriteBytes,
        Error_WrongSize,
        Error_LoadScene
    }
}
