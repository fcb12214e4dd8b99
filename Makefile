# make test：还原、编译、在 Mono 下运行全部测试；make run：编译后在 http://127.0.0.1:8080/ 运行示例站点
SHELL := /bin/bash
.PHONY: build test run

build:
	dotnet build src/Framework.workflow.UI.csproj -nologo -v q -o example/bin
	mkdir -p example/WebService && cp stubs/PickerService.asmx example/WebService/
	dotnet build tests/Framework.workflow.UI.Tests.csproj -nologo -v q

test: build
	mono tests/bin/Debug/net48/runner/xunit.console.exe tests/bin/Debug/net48/Framework.workflow.UI.Tests.dll -parallel none | tee tests/bin/xunit.log; \
	status=$${PIPESTATUS[0]}; \
	awk '/Total:/ { gsub(",", ""); print $$3 - $$5 - $$7 - $$9 " passed, " $$5 + $$7 " failed, " $$9 " skipped" }' tests/bin/xunit.log; \
	exit $$status

run: build
	bash host.sh 8080
