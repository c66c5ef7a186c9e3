/* Replacement for the native speex plugin that SpeexInterface.cs imports ("speex"): its six functions over
 * Debian's libspeex (narrowband). The encoded stream is a run of frames, each one length byte then the frame's bits.
 * Built by stubs/Stubs.csproj into libspeex.so next to the assemblies. */
#include <string.h>
#include <speex/speex.h>

static void *enc_state;
static SpeexBits enc_bits;
static int enc_frame;
static void *dec_state;
static SpeexBits dec_bits;
static int dec_frame;

/* code: the plugin's own licence/mode word; the codec needs nothing from it. */
void encoder_init_v(int quality, int code)
{
	(void)code;
	if (enc_state)
		return;
	enc_state = speex_encoder_init(&speex_nb_mode);
	speex_encoder_ctl(enc_state, SPEEX_SET_QUALITY, &quality);
	speex_encoder_ctl(enc_state, SPEEX_GET_FRAME_SIZE, &enc_frame);
	speex_bits_init(&enc_bits);
}

void encoder_dispose(void)
{
	if (!enc_state)
		return;
	speex_encoder_destroy(enc_state);
	speex_bits_destroy(&enc_bits);
	enc_state = NULL;
}

/* Encodes inCount samples (a last partial frame is padded with silence); returns the bytes written, at most outCount. */
int encoder_encode(const short *in, int inCount, unsigned char *out, int outCount)
{
	short frame[640];
	char buf[256];
	int pos = 0, used = 0;
	if (!enc_state || !in || !out)
		return 0;
	while (pos < inCount) {
		int n = inCount - pos < enc_frame ? inCount - pos : enc_frame;
		int bytes;
		memset(frame, 0, sizeof(frame));
		memcpy(frame, in + pos, n * sizeof(short));
		speex_bits_reset(&enc_bits);
		speex_encode_int(enc_state, frame, &enc_bits);
		bytes = speex_bits_write(&enc_bits, buf, sizeof(buf));
		if (bytes > 255 || used + 1 + bytes > outCount)
			break;
		out[used++] = (unsigned char)bytes;
		memcpy(out + used, buf, bytes);
		used += bytes;
		pos += n;
	}
	return used;
}

void decoder_init(void)
{
	int enh = 1;
	if (dec_state)
		return;
	dec_state = speex_decoder_init(&speex_nb_mode);
	speex_decoder_ctl(dec_state, SPEEX_SET_ENH, &enh);
	speex_decoder_ctl(dec_state, SPEEX_GET_FRAME_SIZE, &dec_frame);
	speex_bits_init(&dec_bits);
}

void decoder_dispose(void)
{
	if (!dec_state)
		return;
	speex_decoder_destroy(dec_state);
	speex_bits_destroy(&dec_bits);
	dec_state = NULL;
}

/* Decodes the frames of inData into outData, stopping at a whole frame that no longer fits its outCount samples;
 * returns the samples. */
int decoder_decode(const unsigned char *inData, int inCount, short *outData, int outCount)
{
	int pos = 0, samples = 0;
	if (!dec_state || !inData || !outData)
		return 0;
	while (pos < inCount && samples + dec_frame <= outCount) {
		int bytes = inData[pos++];
		if (bytes == 0 || pos + bytes > inCount)
			break;
		speex_bits_read_from(&dec_bits, (char *)(inData + pos), bytes);
		if (speex_decode_int(dec_state, &dec_bits, outData + samples) != 0)
			break;
		samples += dec_frame;
		pos += bytes;
	}
	return samples;
}
