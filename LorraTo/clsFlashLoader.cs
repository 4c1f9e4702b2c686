/*
 * Codes for flash loading: the image region to target, the flash operation or driver reply (ack,
 * nak, timeout), and the kind of work pending.
 */
namespace LorraTo
{
	public enum FLASH_IMAGE_TYPE : int
	{
		FLASH_BOOT_FAT = 1,
		FLASH_IMAGE_FAT = 2,
		FLASH_IMAGE_BOOT = 3,
		FLASH_IMAGE1 = 4,
		FLASH_IMAGE2 = 5,
		FLASH_FLASH_BYPASS = 6,
	}

	public enum FLASH_OPERATION : int
	{
		OP_FLASH_WRITE = 1,
		OP_FLASH_READ = 2,
		OP_FLASH_ERASE = 3,
		OP_FLASH_VERIFY = 4,
		OP_FLASH_DRIVER_ACK = 5,
		OP_FLASH_DRIVER_NAK = 6,
		OP_FLASH_TIMEOUT = 7,
	}

	public enum WORK_TYPE : int
	{
		/// <summary>
		/// NONE is 0, so an unset WORK_TYPE field reads as NONE.
		/// </summary>
		NONE = 0,
		READ = 1,
		WRITE = 2,
		ERASE = 3,
	}
}
