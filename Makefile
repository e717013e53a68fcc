# D-Meter under Mono: `make` builds the program and the stand-ins into bin/, `make test` runs the
# tests (under Xvfb), `make run` starts the program in run/ with the meter's stand-in on COM5.
MONO_CFLAGS := $(shell pkg-config --cflags mono-2)
STANDINS := bin/System.Management.dll bin/libuser32.so bin/libkernel32.so bin/D_Meter.exe.config \
	bin/libptyline.so bin/libnocrossing.so
# What the program and the tests run with: backslash paths, and both shims preloaded.
RUNENV := MONO_IOMAP=all LD_PRELOAD=$(CURDIR)/bin/libptyline.so:$(CURDIR)/bin/libnocrossing.so

all: bin/D_Meter.exe $(STANDINS)

bin/D_Meter.exe: bin/System.Management.dll src/D_Meter.csproj src/Form_Main.resx src/Form_Main.ico \
		$(wildcard src/*.cs src/Properties/*.cs)
	cd src && xbuild /nologo /verbosity:minimal D_Meter.csproj

bin/System.Management.dll: stubs/System.Management.cs
	mkdir -p bin
	mcs -nologo -target:library -r:Mono.Posix.dll -out:$@ $<

bin/libuser32.so: stubs/user32.c
	mkdir -p bin
	gcc -shared -fPIC -O2 -Wall $(MONO_CFLAGS) -o $@ $<

bin/lib%.so: stubs/%.c
	mkdir -p bin
	gcc -shared -fPIC -O2 -Wall -o $@ $< -ldl

bin/D_Meter.exe.config: stubs/D_Meter.exe.config
	mkdir -p bin
	cp $< $@

bin/D_Meter.Tests.dll: bin/D_Meter.exe $(wildcard tests/*.cs)
	mcs -nologo -target:library -pkg:nunit -r:bin/D_Meter.exe -r:System.Windows.Forms.dll -r:System.Drawing.dll \
		-out:$@ $(wildcard tests/*.cs)

# nunit-console runs in bin/, beside the program and its stand-ins; its summary becomes the last line.
test: all bin/D_Meter.Tests.dll
	cd bin && status=0; timeout 1200 xvfb-run -a env $(RUNENV) nunit-console -nologo -noshadow -nothread \
		D_Meter.Tests.dll || status=$$?; \
	sed -n 's/.*total="\([0-9]*\)" errors="\([0-9]*\)" failures="\([0-9]*\)".*/\1 \2 \3/p' TestResult.xml | \
		{ read total errors failures; echo "$$((total - errors - failures)) passed, $$((errors + failures)) failed"; }; \
	exit $$status

run: all
	mkdir -p run
	cp stubs/dmeter.dat run/dmeter.dat
	cd run && { python3 -u ../stubs/dmeter.py COM5 dmeter.dat > dmeter.log 2>&1 & meter=$$!; \
		trap 'kill $$meter 2>/dev/null' EXIT; \
		for i in $$(seq 50); do grep -q '^ready' dmeter.log && break; sleep 0.1; done; \
		grep '^ready' dmeter.log && $(RUNENV) mono ../bin/D_Meter.exe; }

clean:
	rm -rf bin obj run

.PHONY: all test run clean
