/*
 * Registers a new device from one of two commands, one where the repository issues the identity
 * and one where the caller supplies it. Both first run a shared pre-validation that returns error
 * events or null. They then funnel into one private handler that builds the aggregate, persists it
 * in a unit of work and emits a registration event. Request fields are converted once into the
 * `Atributos` value objects, and that struct is passed along the whole path.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    sealed class CasoUsoCadastrarDispositivo :
        CommandHandler<CadastrarDispositivo>,
        CommandHandler<CadastrarDispositivoComIdentidade>
    {
        private readonly RepositorioDispositivo repositorioDispositivo;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarDispositivo(
            RepositorioDispositivo repositorioDispositivo,
            RepositorioEmpresa repositorioEmpresa,
            RepositorioFrenteTrabalho repositorioFrenteTrabalho,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioDispositivo = repositorioDispositivo;
            this.repositorioEmpresa = repositorioEmpresa;
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        /// Validation runs before an identity is requested from the repository, so a rejected
        /// request never obtains one.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarDispositivo request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Empresa, request.Nome, request.FrenteTrabalho);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // A non-null result from pre-validation already holds the single error event to
            // return.
            if (erros != null) return erros;
            
            var identidade = await repositorioDispositivo.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarDispositivoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Empresa, request.Nome, request.FrenteTrabalho);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // Pre-validation runs before the identity check, so a request with both a taken name
            // and a taken identity reports the name.
            if (erros != null) return erros;

            var identidade = new IdentidadeDispositivo(request.Identidade);
            // A caller-supplied identity must not already exist; a repeated identity is refused
            // with its own event.
            if (await repositorioDispositivo.Existe(identidade, cancellationToken).NoSync()) return Resultado.Evento(new IdentidadeDispositivoJaExiste(request.Identidade));
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: duplicate device name,
        /// then unknown company, then unknown work front. Null means every check passed, which the
        /// callers test with `!= null`.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            if (await repositorioDispositivo.NomeExiste(atributos.Nome, cancellationToken).NoSync()) return Resultado.Evento(new NomeDispositivoJaExiste(atributos.Nome.Valor));
            if (!await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken).NoSync()) return Resultado.Evento(new EmpresaNaoEncontrada(atributos.Empresa.Valor));
            // The work front is optional, so its existence is checked only when one was given.
            if (atributos.FrenteTrabalho != null)
                if (!await repositorioFrenteTrabalho.Existe(atributos.FrenteTrabalho, cancellationToken).NoSync()) return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(atributos.FrenteTrabalho.Valor));
            return null;
        }

        /// <summary>
        /// Shared final step for both commands once the identity is settled and pre-validation has
        /// passed.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeDispositivo identidade, Atributos atributos, CadastrarDispositivo request, CancellationToken cancellationToken)
        {
            var dispositivo = new Dispositivo(identidade, atributos.Nome, atributos.Empresa);
            // The work front is set after construction, because the constructor takes only
            // identity, name and company.
            if (atributos.FrenteTrabalho != null) dispositivo.AlterarFrenteTrabalho(atributos.FrenteTrabalho);

            // The new aggregate is added, not saved, inside a unit of work that is begun and
            // committed around that call.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioDispositivo.Adicionar(dispositivo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event reads its values back from the aggregate, and the work front is null when
            // none was set.
            return Resultado.Evento(new DispositivoCadastrado(dispositivo.Identidade.Valor, dispositivo.Nome.Valor, dispositivo.Empresa.Valor, dispositivo.FrenteTrabalho?.Valor));
        }

        /// <summary>
        /// Holds the request's primitive fields as domain value objects, so both commands build
        /// them the same way before validation.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeEmpresa Empresa;
            public readonly NomeEntidade Nome;
            public readonly IdentidadeFrenteTrabalho FrenteTrabalho;

            public Atributos(int empresa, string nome, int? frenteTrabalho)
            {
                this.Empresa = new IdentidadeEmpresa(empresa);
                this.Nome = new NomeEntidade(nome);
                // A missing work front stays null instead of becoming an identity, e.g.
                // `frenteTrabalho` null gives `FrenteTrabalho` null, which skips the work-front
                // check and `AlterarFrenteTrabalho`.
                this.FrenteTrabalho = frenteTrabalho.HasValue ? new IdentidadeFrenteTrabalho(frenteTrabalho.Value) : null;
            }
        }
    }
}
