/*
 * Stand-in for the native generator.dll, which is not part of this project.
 *
 * Built with gcc into libgenerator.so beside each program (stubs/generator/generator.targets);
 * Mono's DllImport finds it for "generator.dll". It holds only the functions that the two
 * P/Invoke wrappers declare (generator.cs in faogen and in faogenbatch):
 *  - licence: the stand-in never registers; every check refuses;
 *  - view: a plain stand-in that draws nothing and picks nothing;
 *  - scene: Wavefront OBJ files loaded and merged for real;
 *  - ambient occlusion: computed on the CPU from orthographic depth maps of the scene along the
 *    subdivided icosahedron's directions, per vertex or into a texture;
 *  - saving: AO textures as 8-bit grey TGA, the scene as OBJ with per-vertex AO as colours.
 * The depth offset (zoffset) is measured in units of the scene's bounding radius.
 */
#include <float.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
	const char *name;
	unsigned num_vertices, num_faces, num_triangles;
	float size_x, size_y, size_z;
	int has_texcoords;
} object_info;

typedef struct {
	char *name;
	int ncorner, corner_cap;
	float *pos, *nrm, *uv;   /* 3, 3 and 2 floats a corner */
	int *key;                /* the file's v, vt and vn index of each corner (-1: none) */
	int ntri, tri_cap;
	int *tri;                /* 3 corner indices a triangle */
	int nfaces, has_uv;
	float size[3];
	float *vert_ao;          /* per-corner result, or NULL */
	unsigned char *tex;      /* texture result, or NULL */
	int tex_w, tex_h;
} object;

static object *objects;
static int num_objects, objects_cap;
static int *selection;
static int num_selected;
static int y_is_up = 1;

static void grow(void **p, int *cap, int need, size_t elem)
{
	if(need <= *cap)
		return;
	while(*cap < need)
		*cap = *cap ? *cap * 2 : 64;
	*p = realloc(*p, *cap * elem);
}

/* scales v to unit length; a zero vector stays as it is */
static void normalize(float *v)
{
	float l = sqrtf(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
	if(l > 0) {
		v[0] /= l; v[1] /= l; v[2] /= l;
	}
}

/* ---- licence: the stand-in is never registered ---- */

const char *get_version(void) { return "0.0 (generator stand-in)"; }
int check_registration(void) { return 0; }
const char *registration_name(void) { return ""; }
int check_serial(const char *name, const char *serial) { (void)name; (void)serial; return 0; }
int hide_reg_menu(void) { return 0; }

/* ---- view: draws nothing ---- */

static unsigned view_w, view_h, mouse_x, mouse_y, mouse_buttons;
static int view_mode, render_mode, smooth_tex, backface_culling;

int create_view(void *hwnd) { (void)hwnd; return 1; }
void resize_view(unsigned width, unsigned height) { view_w = width; view_h = height; }
void draw(void) {}
void destroy_view(void) {}
void set_view_mode(int mode) { view_mode = mode; }
void set_render_mode(int mode) { render_mode = mode; }
void set_smooth_tex(int smooth) { smooth_tex = smooth; }
void set_backface_culling(int cull) { backface_culling = cull; }
void mouse_down(unsigned x, unsigned y, unsigned buttons) { mouse_x = x; mouse_y = y; mouse_buttons = buttons; }
void mouse_move(unsigned x, unsigned y, unsigned buttons) { mouse_x = x; mouse_y = y; mouse_buttons = buttons; }
int mouse_select(unsigned x, unsigned y) { (void)x; (void)y; return -1; }

void set_settings(unsigned bg_color, unsigned wire_color, unsigned solid_color, unsigned select_color,
				  int y_up, float fov_degrees, int aa_lines, int mipmaps, int img_save_format)
{
	(void)bg_color; (void)wire_color; (void)solid_color; (void)select_color;
	(void)fov_degrees; (void)aa_lines; (void)mipmaps; (void)img_save_format;
	y_is_up = y_up;
}

/* ---- formats ---- */

unsigned get_num_formats(void) { return 1; }
const char *get_format_ext(unsigned i) { return i == 0 ? "obj" : ""; }
const char *get_format_desc(unsigned i) { return i == 0 ? "Wavefront OBJ Files (*.obj)" : ""; }

/* ---- scene ---- */

static void free_object(object *o)
{
	free(o->name); free(o->pos); free(o->nrm); free(o->uv); free(o->key);
	free(o->tri); free(o->vert_ao); free(o->tex);
}

static void clear_scene(void)
{
	for(int i = 0; i < num_objects; i++)
		free_object(&objects[i]);
	num_objects = 0;
	num_selected = 0;
}

static object *new_object(const char *name)
{
	grow((void **)&objects, &objects_cap, num_objects + 1, sizeof(object));
	object *o = &objects[num_objects++];
	memset(o, 0, sizeof(*o));
	o->name = strdup(name);
	o->has_uv = 1;
	return o;
}

/* corner lookup of the object being read: its (v, vt, vn) indices -> corner index */
static int *hash_keys, hash_cap;

static unsigned corner_hash(const int *key)
{
	return ((unsigned)key[0] * 73856093u ^ (unsigned)key[1] * 19349663u ^ (unsigned)key[2] * 83492791u) & (hash_cap - 1);
}

static void reset_corners(void)
{
	if(hash_keys)
		memset(hash_keys, -1, hash_cap * sizeof(int));
}

static int add_corner(object *o, int v, int t, int n, const float *vs, const float *ts, const float *ns)
{
	int key[3] = {v, t, n};
	if((o->ncorner + 1) * 2 > hash_cap) {
		free(hash_keys);
		hash_cap = hash_cap ? hash_cap * 2 : 1024;
		hash_keys = malloc(hash_cap * sizeof(int));
		reset_corners();
		for(int c = 0; c < o->ncorner; c++) {
			unsigned h = corner_hash(&o->key[3 * c]);
			while(hash_keys[h] >= 0)
				h = (h + 1) & (hash_cap - 1);
			hash_keys[h] = c;
		}
	}
	unsigned h = corner_hash(key);
	for(; hash_keys[h] >= 0; h = (h + 1) & (hash_cap - 1))
		if(!memcmp(&o->key[3 * hash_keys[h]], key, sizeof(key)))
			return hash_keys[h];
	int c = o->ncorner++;
	if(c == o->corner_cap) {
		o->corner_cap = c ? 2 * c : 64;
		o->pos = realloc(o->pos, o->corner_cap * 3 * sizeof(float));
		o->nrm = realloc(o->nrm, o->corner_cap * 3 * sizeof(float));
		o->uv = realloc(o->uv, o->corner_cap * 2 * sizeof(float));
		o->key = realloc(o->key, o->corner_cap * 3 * sizeof(int));
	}
	memcpy(&o->key[3 * c], key, sizeof(key));
	memcpy(&o->pos[3 * c], &vs[3 * v], 3 * sizeof(float));
	if(n >= 0)
		memcpy(&o->nrm[3 * c], &ns[3 * n], 3 * sizeof(float));
	if(t >= 0)
		memcpy(&o->uv[2 * c], &ts[2 * t], 2 * sizeof(float));
	else {
		o->uv[2 * c] = o->uv[2 * c + 1] = 0;
		o->has_uv = 0;
	}
	hash_keys[h] = c;
	return c;
}

static int obj_index(const char *s, int count)
{
	int i = atoi(s);
	return i < 0 ? count + i : i - 1;
}

static void finish_object(object *o)
{
	float lo[3] = {FLT_MAX, FLT_MAX, FLT_MAX}, hi[3] = {-FLT_MAX, -FLT_MAX, -FLT_MAX};
	for(int c = 0; c < o->ncorner; c++)
		for(int k = 0; k < 3; k++) {
			if(o->pos[3 * c + k] < lo[k]) lo[k] = o->pos[3 * c + k];
			if(o->pos[3 * c + k] > hi[k]) hi[k] = o->pos[3 * c + k];
		}
	for(int k = 0; k < 3; k++)
		o->size[k] = o->ncorner ? hi[k] - lo[k] : 0;
}

static unsigned load_obj(const char *filename)
{
	FILE *f = fopen(filename, "r");
	if(!f)
		return 0;

	float *vs = NULL, *ts = NULL, *ns = NULL;
	int nv = 0, nt = 0, nn = 0, vcap = 0, tcap = 0, ncap = 0;
	int first = num_objects;
	object *cur = NULL;
	char line[4096], name[1024];

	/* objects before any o or g are named after the file, without directory and extension */
	const char *base = filename;
	for(const char *p = filename; *p; p++)
		if(*p == '/' || *p == '\\')
			base = p + 1;
	snprintf(name, sizeof(name), "%s", base);
	char *dot = strrchr(name, '.');
	if(dot && dot != name)
		*dot = 0;

	while(fgets(line, sizeof(line), f)) {
		char *p = line;
		while(*p == ' ' || *p == '\t')
			p++;
		if(p[0] == 'v' && p[1] == ' ') {
			grow((void **)&vs, &vcap, nv + 1, 3 * sizeof(float));
			float *v = &vs[3 * nv++];
			v[0] = v[1] = v[2] = 0;
			sscanf(p + 2, "%f %f %f", &v[0], &v[1], &v[2]);
		} else if(p[0] == 'v' && p[1] == 't' && (p[2] == ' ' || p[2] == '\t')) {
			grow((void **)&ts, &tcap, nt + 1, 2 * sizeof(float));
			float *t = &ts[2 * nt++];
			t[0] = t[1] = 0;
			sscanf(p + 3, "%f %f", &t[0], &t[1]);
		} else if(p[0] == 'v' && p[1] == 'n' && (p[2] == ' ' || p[2] == '\t')) {
			grow((void **)&ns, &ncap, nn + 1, 3 * sizeof(float));
			float *n = &ns[3 * nn++];
			n[0] = n[1] = n[2] = 0;
			sscanf(p + 3, "%f %f %f", &n[0], &n[1], &n[2]);
		} else if((p[0] == 'o' || p[0] == 'g') && (p[1] == ' ' || p[1] == '\t' || p[1] == '\n' || p[1] == '\r')) {
			char *s = p + 1, *e;
			while(*s == ' ' || *s == '\t')
				s++;
			for(e = s + strlen(s); e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t'); e--)
				;
			*e = 0;
			snprintf(name, sizeof(name), "%s", *s ? s : "default");
			cur = NULL;
		} else if(p[0] == 'f' && (p[1] == ' ' || p[1] == '\t')) {
			int cs[256], k = 0;
			if(!cur) {
				cur = new_object(name);
				reset_corners();
			}
			for(char *tok = strtok(p + 2, " \t\r\n"); tok && k < 256; tok = strtok(NULL, " \t\r\n")) {
				int v = obj_index(tok, nv), t = -1, n = -1;
				char *s1 = strchr(tok, '/');
				if(s1) {
					if(s1[1] != '/')
						t = obj_index(s1 + 1, nt);
					char *s2 = strchr(s1 + 1, '/');
					if(s2)
						n = obj_index(s2 + 1, nn);
				}
				if(v < 0 || v >= nv)
					continue;
				if(t >= nt) t = -1;
				if(n >= nn) n = -1;
				cs[k++] = add_corner(cur, v, t, n, vs, ts, ns);
			}
			if(k < 3)
				continue;
			cur->nfaces++;
			grow((void **)&cur->tri, &cur->tri_cap, cur->ntri + k - 2, 3 * sizeof(int));
			for(int i = 1; i + 1 < k; i++) {
				int *tr = &cur->tri[3 * cur->ntri++];
				tr[0] = cs[0]; tr[1] = cs[i]; tr[2] = cs[i + 1];
			}
		}
	}
	fclose(f);

	/* normals the file does not give: area-weighted face normals summed at each position */
	float *acc = calloc(nv ? 3 * nv : 1, sizeof(float));
	for(int i = first; i < num_objects; i++) {
		object *o = &objects[i];
		for(int t = 0; t < o->ntri; t++) {
			float *a = &o->pos[3 * o->tri[3 * t]], *b = &o->pos[3 * o->tri[3 * t + 1]], *c = &o->pos[3 * o->tri[3 * t + 2]];
			float e1[3] = {b[0] - a[0], b[1] - a[1], b[2] - a[2]}, e2[3] = {c[0] - a[0], c[1] - a[1], c[2] - a[2]};
			float n[3] = {e1[1] * e2[2] - e1[2] * e2[1], e1[2] * e2[0] - e1[0] * e2[2], e1[0] * e2[1] - e1[1] * e2[0]};
			for(int j = 0; j < 3; j++)
				for(int k = 0; k < 3; k++)
					acc[3 * o->key[3 * o->tri[3 * t + j]] + k] += n[k];
		}
	}
	for(int i = first; i < num_objects; i++) {
		object *o = &objects[i];
		for(int c = 0; c < o->ncorner; c++) {
			float *n = &o->nrm[3 * c];
			if(o->key[3 * c + 2] < 0)
				memcpy(n, &acc[3 * o->key[3 * c]], 3 * sizeof(float));
			normalize(n);
		}
		finish_object(o);
	}
	free(acc); free(vs); free(ts); free(ns);
	return (unsigned)(num_objects - first);
}

unsigned open_geometry(const char *filename)
{
	clear_scene();
	return load_obj(filename);
}

unsigned merge_geometry(const char *filename)
{
	return load_obj(filename);
}

void get_object_info(unsigned index, object_info *info)
{
	if(index >= (unsigned)num_objects)
		return;
	object *o = &objects[index];
	info->name = o->name;
	info->num_vertices = o->ncorner;
	info->num_faces = o->nfaces;
	info->num_triangles = o->ntri;
	info->size_x = o->size[0];
	info->size_y = o->size[1];
	info->size_z = o->size[2];
	info->has_texcoords = o->has_uv;
}

void set_selection(int *obj_indices, int num_indices)
{
	selection = realloc(selection, (num_indices ? num_indices : 1) * sizeof(int));
	memcpy(selection, obj_indices, num_indices * sizeof(int));
	num_selected = num_indices;
}

void delete_selection(void)
{
	int kept = 0;
	for(int i = 0; i < num_objects; i++) {
		int selected = 0;
		for(int s = 0; s < num_selected; s++)
			selected |= selection[s] == i;
		if(selected)
			free_object(&objects[i]);
		else
			objects[kept++] = objects[i];
	}
	num_objects = kept;
	num_selected = 0;
}

/* ---- ambient occlusion ---- */

typedef struct {
	int active, obj;
	unsigned depth_size, next, ndirs;
	float bias, overbright;
	int use_step, hemi;
	float *dirs;
	int nsamples;
	float *spos, *snrm;      /* sample positions and normals */
	double *visible, *total;
	float *depth;
	int dirty[4];            /* rectangle of the depth map written by the last iteration */
	float center[3], radius;
	int width, height;
	int *texel_sample;       /* texture jobs: sample of each texel, -1 where none */
} ao_job;

static ao_job job;

/* the 10*q*q+2 vertices of an icosahedron whose edges are cut into q parts, on the unit sphere */
static float *make_directions(unsigned q, unsigned *count)
{
	const float g = 1.6180339887f;
	float ico[12][3];
	for(int i = 0; i < 4; i++) {
		float a = (i & 1) ? -1.f : 1.f, b = (i & 2) ? -g : g;
		float *p0 = ico[i], *p1 = ico[4 + i], *p2 = ico[8 + i];
		p0[0] = 0; p0[1] = a; p0[2] = b;
		p1[0] = a; p1[1] = b; p1[2] = 0;
		p2[0] = b; p2[1] = 0; p2[2] = a;
	}
	float *d = malloc((10 * q * q + 2) * 3 * sizeof(float));
	unsigned n = 0;
#define ADJ(i, j) (fabsf((ico[i][0]-ico[j][0])*(ico[i][0]-ico[j][0]) + (ico[i][1]-ico[j][1])*(ico[i][1]-ico[j][1]) + (ico[i][2]-ico[j][2])*(ico[i][2]-ico[j][2]) - 4.f) < 1e-3f)
#define PUT(a, i, b, j, c, k) do { float *p = &d[3 * n++]; \
		for(int x = 0; x < 3; x++) p[x] = (a) * ico[i][x] + (b) * ico[j][x] + (c) * ico[k][x]; \
		normalize(p); } while(0)
	for(int i = 0; i < 12; i++)
		PUT(1, i, 0, i, 0, i);
	for(int i = 0; i < 12; i++)
		for(int j = i + 1; j < 12; j++)
			if(ADJ(i, j))
				for(unsigned t = 1; t < q; t++)
					PUT((float)(q - t), i, (float)t, j, 0, j);
	for(int i = 0; i < 12; i++)
		for(int j = i + 1; j < 12; j++)
			for(int k = j + 1; k < 12; k++)
				if(ADJ(i, j) && ADJ(j, k) && ADJ(i, k))
					for(unsigned a = 1; a < q; a++)
						for(unsigned b = 1; a + b < q; b++)
							PUT((float)a, i, (float)b, j, (float)(q - a - b), k);
#undef PUT
#undef ADJ
	*count = n;
	return d;
}

static void free_job(void)
{
	free(job.dirs); free(job.spos); free(job.snrm); free(job.visible); free(job.total);
	free(job.depth); free(job.texel_sample);
	memset(&job, 0, sizeof(job));
}

static int start_job(unsigned obj_index, unsigned depth_size, float zoffset, float overbright, unsigned icosa_segs,
					 int use_step, int hemi)
{
	free_job();
	if(obj_index >= (unsigned)num_objects || depth_size == 0 || icosa_segs == 0)
		return 0;
	job.obj = obj_index;
	job.depth_size = depth_size;
	job.overbright = overbright;
	job.use_step = use_step;
	job.hemi = hemi;
	job.dirs = make_directions(icosa_segs, &job.ndirs);
	job.depth = malloc((size_t)depth_size * depth_size * sizeof(float));
	for(size_t i = 0; i < (size_t)depth_size * depth_size; i++)
		job.depth[i] = -FLT_MAX;

	float lo[3] = {FLT_MAX, FLT_MAX, FLT_MAX}, hi[3] = {-FLT_MAX, -FLT_MAX, -FLT_MAX};
	for(int i = 0; i < num_objects; i++)
		for(int c = 0; c < objects[i].ncorner; c++)
			for(int k = 0; k < 3; k++) {
				float v = objects[i].pos[3 * c + k];
				if(v < lo[k]) lo[k] = v;
				if(v > hi[k]) hi[k] = v;
			}
	for(int k = 0; k < 3; k++)
		job.center[k] = (lo[k] + hi[k]) / 2;
	for(int i = 0; i < num_objects; i++)
		for(int c = 0; c < objects[i].ncorner; c++) {
			float *p = &objects[i].pos[3 * c], r = 0;
			for(int k = 0; k < 3; k++)
				r += (p[k] - job.center[k]) * (p[k] - job.center[k]);
			if(sqrtf(r) > job.radius)
				job.radius = sqrtf(r);
		}
	if(job.radius <= 0)
		job.radius = 1;
	job.bias = zoffset * job.radius;
	job.active = 1;
	return 1;
}

/* Texel rectangle [box0, box2) x [box1, box3) of a triangle of a w x h grid; 0 when it has no area. */
static inline int triangle_box(const float *x, const float *y, int w, int h, float *area, int *box)
{
	*area = (x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0]);
	box[0] = (int)fmaxf(0, floorf(fminf(x[0], fminf(x[1], x[2]))));
	box[1] = (int)fmaxf(0, floorf(fminf(y[0], fminf(y[1], y[2]))));
	box[2] = (int)fminf(w, ceilf(fmaxf(x[0], fmaxf(x[1], x[2]))));
	box[3] = (int)fminf(h, ceilf(fmaxf(y[0], fmaxf(y[1], y[2]))));
	return *area != 0;
}

/* Barycentric weights of the centre of texel (tx, ty); 0 when it lies outside the triangle. */
static inline int barycentric(const float *x, const float *y, float area, int tx, int ty, float *b)
{
	float px = tx + 0.5f, py = ty + 0.5f;
	b[0] = ((x[1] - px) * (y[2] - py) - (x[2] - px) * (y[1] - py)) / area;
	b[1] = ((x[2] - px) * (y[0] - py) - (x[0] - px) * (y[2] - py)) / area;
	b[2] = 1 - b[0] - b[1];
	return b[0] >= 0 && b[1] >= 0 && b[2] >= 0;
}

static void alloc_samples(int n)
{
	job.nsamples = n;
	job.spos = malloc((n ? n : 1) * 3 * sizeof(float));
	job.snrm = malloc((n ? n : 1) * 3 * sizeof(float));
	job.visible = calloc(n ? n : 1, sizeof(double));
	job.total = calloc(n ? n : 1, sizeof(double));
}

int aogen_vert_start(unsigned obj_index, unsigned depth_size, float zoffset, float overbright, unsigned icosa_segs,
					 int use_step, int hemi)
{
	if(!start_job(obj_index, depth_size, zoffset, overbright, icosa_segs, use_step, hemi))
		return 0;
	object *o = &objects[obj_index];
	alloc_samples(o->ncorner);
	memcpy(job.spos, o->pos, o->ncorner * 3 * sizeof(float));
	memcpy(job.snrm, o->nrm, o->ncorner * 3 * sizeof(float));
	return 1;
}

int aogen_tex_start(unsigned obj_index, unsigned depth_size, float zoffset, float overbright, unsigned icosa_segs,
					int use_step, int hemi, unsigned width, unsigned height)
{
	/* a texture of more than 8192 x 8192 texels is refused */
	if(width == 0 || height == 0 || (unsigned long long)width * height > 1u << 26 ||
	   !start_job(obj_index, depth_size, zoffset, overbright, icosa_segs, use_step, hemi))
		return 0;
	object *o = &objects[obj_index];
	int w = width, h = height, n = 0;
	job.width = w;
	job.height = h;
	job.texel_sample = malloc((size_t)w * h * sizeof(int));
	memset(job.texel_sample, -1, (size_t)w * h * sizeof(int));
	alloc_samples(w * h);

	/* texels whose centres the object's triangles cover in texture space */
	for(int t = 0; t < o->ntri; t++) {
		int *c = &o->tri[3 * t];
		float x[3], y[3];
		for(int j = 0; j < 3; j++) {
			x[j] = o->uv[2 * c[j]] * w;
			y[j] = o->uv[2 * c[j] + 1] * h;
		}
		float area, b[3];
		int box[4];
		if(!triangle_box(x, y, w, h, &area, box))
			continue;
		for(int ty = box[1]; ty < box[3]; ty++)
			for(int tx = box[0]; tx < box[2]; tx++) {
				if(!barycentric(x, y, area, tx, ty, b))
					continue;
				int *s = &job.texel_sample[ty * w + tx];
				if(*s < 0)
					*s = n++;
				for(int k = 0; k < 3; k++) {
					job.spos[3 * *s + k] = b[0] * o->pos[3 * c[0] + k] + b[1] * o->pos[3 * c[1] + k] + b[2] * o->pos[3 * c[2] + k];
					job.snrm[3 * *s + k] = b[0] * o->nrm[3 * c[0] + k] + b[1] * o->nrm[3 * c[1] + k] + b[2] * o->nrm[3 * c[2] + k];
				}
				normalize(&job.snrm[3 * *s]);
			}
	}
	job.nsamples = n;
	return 1;
}

static void iteration(void)
{
	if(!job.active || job.next >= job.ndirs)
		return;
	const float *d = &job.dirs[3 * job.next++];
	if(job.hemi && (y_is_up ? d[1] : d[2]) < 0)
		return;

	/* a basis (u, v) across the direction d */
	float a[3] = {0, 0, 0}, u[3], v[3];
	a[fabsf(d[0]) < 0.6f ? 0 : (fabsf(d[1]) < 0.6f ? 1 : 2)] = 1;
	u[0] = a[1] * d[2] - a[2] * d[1]; u[1] = a[2] * d[0] - a[0] * d[2]; u[2] = a[0] * d[1] - a[1] * d[0];
	normalize(u);
	v[0] = d[1] * u[2] - d[2] * u[1]; v[1] = d[2] * u[0] - d[0] * u[2]; v[2] = d[0] * u[1] - d[1] * u[0];

	int size = job.depth_size;
	float scale = size / (2.02f * job.radius), half = size / 2.f;
	float *map = job.depth;
	for(int y = job.dirty[1]; y < job.dirty[3]; y++)
		for(int x = job.dirty[0]; x < job.dirty[2]; x++)
			map[y * size + x] = -FLT_MAX;
	int dirty[4] = {size, size, 0, 0};

#define PROJECT(p, sx, sy, h) do { float q0 = (p)[0] - job.center[0], q1 = (p)[1] - job.center[1], q2 = (p)[2] - job.center[2]; \
		sx = (q0 * u[0] + q1 * u[1] + q2 * u[2]) * scale + half; sy = (q0 * v[0] + q1 * v[1] + q2 * v[2]) * scale + half; \
		h = q0 * d[0] + q1 * d[1] + q2 * d[2]; } while(0)

	/* orthographic depth map of the whole scene seen from d: the highest surface along d */
	for(int i = 0; i < num_objects; i++) {
		object *o = &objects[i];
		for(int t = 0; t < o->ntri; t++) {
			float x[3], y[3], h[3];
			for(int j = 0; j < 3; j++)
				PROJECT(&o->pos[3 * o->tri[3 * t + j]], x[j], y[j], h[j]);
			float area, b[3];
			int box[4];
			if(!triangle_box(x, y, size, size, &area, box))
				continue;
			for(int k = 0; k < 2; k++) {
				if(box[k] < dirty[k]) dirty[k] = box[k];
				if(box[k + 2] > dirty[k + 2]) dirty[k + 2] = box[k + 2];
			}
			for(int ty = box[1]; ty < box[3]; ty++)
				for(int tx = box[0]; tx < box[2]; tx++) {
					if(!barycentric(x, y, area, tx, ty, b))
						continue;
					float z = b[0] * h[0] + b[1] * h[1] + b[2] * h[2];
					if(z > map[ty * size + tx])
						map[ty * size + tx] = z;
				}
		}
	}
	memcpy(job.dirty, dirty, sizeof(dirty));

	for(int s = 0; s < job.nsamples; s++) {
		const float *n = &job.snrm[3 * s];
		float nd = n[0] * d[0] + n[1] * d[1] + n[2] * d[2];
		if(nd <= 0)
			continue;
		float w = job.use_step ? 1.f : nd, sx, sy, h;
		job.total[s] += w;
		PROJECT(&job.spos[3 * s], sx, sy, h);
		int tx = (int)sx, ty = (int)sy;
		if(tx < 0 || ty < 0 || tx >= size || ty >= size || map[ty * size + tx] <= h + job.bias)
			job.visible[s] += w;
	}
#undef PROJECT
}

static float sample_ao(int s)
{
	if(job.total[s] <= 0)
		return 0;
	float ao = (float)(job.overbright * job.visible[s] / job.total[s]);
	return ao < 0 ? 0 : (ao > 1 ? 1 : ao);
}

static void clear_result(object *o)
{
	free(o->vert_ao); free(o->tex);
	o->vert_ao = NULL;
	o->tex = NULL;
}

void aogen_no_ao(unsigned obj_index)
{
	if(obj_index < (unsigned)num_objects)
		clear_result(&objects[obj_index]);
}

void aogen_vert_iteration(void) { iteration(); }
void aogen_tex_iteration(void) { iteration(); }
void aogen_vert_cancel(void) { free_job(); }
void aogen_tex_cancel(void) { free_job(); }

void aogen_vert_end(void)
{
	if(!job.active)
		return;
	object *o = &objects[job.obj];
	clear_result(o);
	o->vert_ao = malloc((o->ncorner ? o->ncorner : 1) * sizeof(float));
	for(int s = 0; s < o->ncorner; s++)
		o->vert_ao[s] = sample_ao(s);
	free_job();
}

void aogen_tex_end(unsigned flood_radius)
{
	if(!job.active)
		return;
	object *o = &objects[job.obj];
	int w = job.width, h = job.height;
	unsigned char *tex = calloc((size_t)w * h, 1);
	int *covered = malloc((size_t)w * h * sizeof(int)), *next = malloc((size_t)w * h * sizeof(int));
	for(int i = 0; i < w * h; i++) {
		covered[i] = job.texel_sample[i] >= 0;
		if(covered[i])
			tex[i] = (unsigned char)(sample_ao(job.texel_sample[i]) * 255 + 0.5f);
	}
	/* edge flood: each pass fills the uncovered texels next to covered ones with their mean */
	for(unsigned pass = 0; pass < flood_radius; pass++) {
		int filled = 0;
		memcpy(next, covered, (size_t)w * h * sizeof(int));
		for(int y = 0; y < h; y++)
			for(int x = 0; x < w; x++) {
				if(covered[y * w + x])
					continue;
				int sum = 0, cnt = 0;
				for(int dy = -1; dy <= 1; dy++)
					for(int dx = -1; dx <= 1; dx++) {
						int nx = x + dx, ny = y + dy;
						if(nx >= 0 && ny >= 0 && nx < w && ny < h && covered[ny * w + nx]) {
							sum += tex[ny * w + nx];
							cnt++;
						}
					}
				if(cnt) {
					tex[y * w + x] = (unsigned char)((sum + cnt / 2) / cnt);
					next[y * w + x] = 1;
					filled = 1;
				}
			}
		memcpy(covered, next, (size_t)w * h * sizeof(int));
		if(!filled)
			break;
	}
	free(covered);
	free(next);
	clear_result(o);
	o->tex = tex;
	o->tex_w = w;
	o->tex_h = h;
	free_job();
}

/* ---- saving ---- */

static int texture_iter, texture_current = -1;
static char texture_name[1024];

void save_textures_start(void)
{
	texture_iter = 0;
	texture_current = -1;
}

const char *get_next_texture_name(void)
{
	texture_current = -1;
	texture_name[0] = 0;
	while(texture_iter < num_objects)
		if(objects[texture_iter++].tex) {
			texture_current = texture_iter - 1;
			snprintf(texture_name, sizeof(texture_name), "%s", objects[texture_current].name);
			for(char *p = texture_name; *p; p++)
				if(strchr("/\\:*?\"<>|", *p))
					*p = '_';
			break;
		}
	return texture_name;
}

void save_next_texture(const char *filename)
{
	if(texture_current < 0 || texture_current >= num_objects || !objects[texture_current].tex)
		return;
	object *o = &objects[texture_current];
	FILE *f = fopen(filename, "wb");
	if(!f)
		return;
	/* uncompressed grey TGA, rows from the bottom up as texture v runs */
	unsigned char head[18] = {0};
	head[2] = 3;
	head[12] = o->tex_w & 255; head[13] = o->tex_w >> 8;
	head[14] = o->tex_h & 255; head[15] = o->tex_h >> 8;
	head[16] = 8;
	fwrite(head, 1, 18, f);
	fwrite(o->tex, 1, (size_t)o->tex_w * o->tex_h, f);
	fclose(f);
}

void save_vertex_data(const char *filename, unsigned save_format)
{
	(void)save_format;
	FILE *f = fopen(filename, "w");
	if(!f)
		return;
	int base = 1;
	for(int i = 0; i < num_objects; i++) {
		object *o = &objects[i];
		fprintf(f, "o %s\n", o->name);
		for(int c = 0; c < o->ncorner; c++) {
			float *p = &o->pos[3 * c];
			if(o->vert_ao)
				fprintf(f, "v %g %g %g %g %g %g\n", p[0], p[1], p[2], o->vert_ao[c], o->vert_ao[c], o->vert_ao[c]);
			else
				fprintf(f, "v %g %g %g\n", p[0], p[1], p[2]);
		}
		if(o->has_uv)
			for(int c = 0; c < o->ncorner; c++)
				fprintf(f, "vt %g %g\n", o->uv[2 * c], o->uv[2 * c + 1]);
		for(int c = 0; c < o->ncorner; c++)
			fprintf(f, "vn %g %g %g\n", o->nrm[3 * c], o->nrm[3 * c + 1], o->nrm[3 * c + 2]);
		for(int t = 0; t < o->ntri; t++) {
			fprintf(f, "f");
			for(int j = 0; j < 3; j++) {
				int k = o->tri[3 * t + j] + base;
				if(o->has_uv)
					fprintf(f, " %d/%d/%d", k, k, k);
				else
					fprintf(f, " %d//%d", k, k);
			}
			fprintf(f, "\n");
		}
		base += o->ncorner;
	}
	fclose(f);
}
