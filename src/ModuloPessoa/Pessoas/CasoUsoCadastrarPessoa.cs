/*
 * Registers a new person from either of two commands: one where the repository creates a fresh
 * identity, and one where the caller supplies it. Both public handlers turn the request into an
 * Atributos value and run PreValidacao, which yields the first rejection event or null. On success
 * they share the private Handle, which builds the Pessoa aggregate, adds it inside a unit of work
 * and answers with PessoaCadastrada. Rejections come back as a single event rather than being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Resultado = Solribex.Dominio.Aplicacao.Resultado;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoCadastrarPessoa :
        CommandHandler<CadastrarPessoa>,
        CommandHandler<CadastrarPessoaComIdentidade>
    {
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarPessoa(
            RepositorioPessoa repositorioPessoa,
            RepositorioEmpresa repositorioEmpresa,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPessoa = repositorioPessoa;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            CadastrarPessoa request,
            CancellationToken cancellationToken)
        {
            // Building Atributos converts the raw request values into value objects before any
            // repository call; an access level name that Enum.Parse cannot match throws here,
            // ahead of validation.
            var atributos = new Atributos(
                request.Nome,
                request.IdentidadeEmpresa,
                request.NivelAcesso.ToString(),
                request.Login,
                request.Senha);

            // A non-null result is a one-event rejection list; null means every check passed.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // A new identity is requested only after validation has passed, so rejected requests
            // never reach the identity generator.
            var identidade = await repositorioPessoa.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            CadastrarPessoaComIdentidade request,
            CancellationToken cancellationToken)
        {
            var atributos = new Atributos(
                request.Nome,
                request.IdentidadeEmpresa,
                request.NivelAcesso.ToString(),
                request.Login,
                request.Senha);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // Here the caller's identity is checked only after PreValidacao, so a request with
            // both a duplicate name and a taken identity reports only NomePessoaJaExiste.
            var identidade = new IdentidadePessoa(request.Identidade);
            var identidadeEncontrada = await repositorioPessoa.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadePessoaJaExiste(request.Identidade));

            // CadastrarPessoaComIdentidade is accepted here as a CadastrarPessoa; the shared
            // Handle reads only its NivelAcesso.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks run in a fixed order (name, company, administrator level, login) and stop at the
        /// first failure, so each call returns at most one event. For example, a duplicate name
        /// with an unknown company yields NomePessoaJaExiste, and the company is never looked up.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioPessoa.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomePessoaJaExiste(atributos.Nome.Valor));

            var empresaEncontrada = await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken).NoSync();

            if (!empresaEncontrada)
                return Resultado.Evento(new Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos.EmpresaNaoEncontrada(atributos.Empresa.Valor));

            // Administrator is refused by this use case whatever the other fields hold, but only
            // once name and company have passed.
            if(atributos.NivelAcesso == Estrutura.Modelo.ModuloPessoa.NivelAcesso.Administrador)
                return Resultado.Evento(new NaoPermitidoCadastrarAdministrador());

            var loginExiste = await repositorioPessoa.LoginExiste(atributos.Credencial.Login, cancellationToken).NoSync();

            if (loginExiste)
                return Resultado.Evento(new LoginUsuarioJaExiste(atributos.Credencial.Login.Valor));

            return null;
        }

        /// <summary>
        /// Shared final step of both handlers; it relies on PreValidacao having passed and does no
        /// checks of its own.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadePessoa identidade,
            Atributos atributos,
            CadastrarPessoa request,
            CancellationToken cancellationToken)
        {
            var pessoa = new Pessoa(
                 identidade,
                 atributos.Nome,
                 atributos.Empresa,
                 atributos.NivelAcesso,
                 atributos.Credencial);

            // Begin, Adicionar and Commit run in that order; if Adicionar throws, Commit is
            // skipped and the using still disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioPessoa.Adicionar(pessoa, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // Values are read back from the aggregate, except the access level, which is taken
            // from the request as received rather than from the parsed enum.
            return Resultado.Evento(new PessoaCadastrada(
                 pessoa.Identidade.Valor,
                 pessoa.Nome.Valor,
                 pessoa.Empresa.Valor,
                 request.NivelAcesso,
                 pessoa.Credencial.Login.Valor
            ));
        }

        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly IdentidadeEmpresa Empresa;
            public readonly Estrutura.Modelo.ModuloPessoa.NivelAcesso NivelAcesso;
            public readonly CredencialPessoa Credencial;

            public Atributos(
                string nome,
                int empresa,
                string nivelAcesso,
                string login,
                string senha)
            {
                Nome = new NomeEntidade(nome);
                Empresa = new IdentidadeEmpresa(empresa);

                // Parsing is case-sensitive and uses the text of request.NivelAcesso, so the
                // request's access level names must match this enum's names exactly.
                NivelAcesso = (Estrutura.Modelo.ModuloPessoa.NivelAcesso)Enum.Parse(
                    typeof(Estrutura.Modelo.ModuloPessoa.NivelAcesso),
                    nivelAcesso,
                    ignoreCase: false);

                Credencial = new CredencialPessoa(new LoginUsuario(login), new SenhaUsuario(senha));
            }
        }
    }
}
