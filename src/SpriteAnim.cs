using UnityEngine;

/// <summary>
/// Plays a looping sprite-sheet animation by changing the UV rectangle of a SimpleSprite over time.
/// Frames are built once in Awake from the inspector grid settings.
/// </summary>
public class SpriteAnim : MonoBehaviour
{
	public SimpleSprite sprite_;

	public Vector2 start_;

	public Vector2 cellSize_;

	public int cols_;

	public int rows_;

	public int totalCells_;

	public float frameRate_ = 5f;

	private int frame_;

	private float fframe_;

	private SpriteAnim.Frame[] frames_;

	public SpriteAnim()
	{
		this.reset();
	}

	public void Awake()
	{
		this.build(this.start_, this.cellSize_, this.cols_, this.rows_, this.totalCells_);
		this.sprite_.SetUVs(this.frames_[this.frame_].uv_);
	}

	public void Update()
	{
		// The current frame is drawn before advancing. fframe_ carries the fractional part between
		// updates, so a rate of 5 at 0.1-second frames advances one cell every second update.
		this.sprite_.SetUVs(this.frames_[this.frame_].uv_);
		this.fframe_ += this.frameRate_ * Time.deltaTime;
		while (this.fframe_ >= 1f)
		{
			this.fframe_ -= 1f;
			this.frame_++;
		}
		while (this.frame_ >= this.frames_.Length)
		{
			this.frame_ -= this.frames_.Length;
		}
	}

	public void reset()
	{
		this.frame_ = 0;
		this.fframe_ = 0f;
	}

	public void build(Vector2 start, Vector2 cellSize, int cols, int rows, int totalCells)
	{
		// Cells are read row by row. x grows by cellSize.x per column, and y drops by cellSize.y
		// per row. With 4 columns, 2 rows and 6 total cells, the first row gives 4 frames and the
		// second gives 2.
		this.frames_ = new SpriteAnim.Frame[totalCells];
		int cellIndex = 0;
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < cols && cellIndex < totalCells; j++)
			{
				this.frames_[cellIndex] = default(SpriteAnim.Frame);
				this.frames_[cellIndex].uv_.x = start.x + cellSize.x * (float)j;
				this.frames_[cellIndex].uv_.y = start.y - cellSize.y * (float)i;
				this.frames_[cellIndex].uv_.xMax = this.frames_[cellIndex].uv_.x + cellSize.x;
				this.frames_[cellIndex].uv_.yMax = this.frames_[cellIndex].uv_.y + cellSize.y;
				cellIndex++;
			}
		}
		this.frame_ = 0;
	}

	public struct Frame
	{
		public Rect uv_;
	}
}
