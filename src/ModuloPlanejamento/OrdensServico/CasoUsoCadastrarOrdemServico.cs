/*
 * Creates a service order under an existing micro-planning, using either an identity the
 * repository generates or one the caller supplies. Both public Handle overloads build Atributos
 * from the request and run the same PreValidacao. They differ only in how the identity is
 * obtained, and a supplied identity is rejected if it is already taken. The shared private Handle
 * then builds the OrdemServico, stamps it with the current UTC time, sets the optional short name
 * and adds it inside a unit of work. Each rejection returns a single event instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using MensagensMicroPlanejamento = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.OrdensServico
{
    internal sealed class CasoUsoCadastrarOrdemServico :
        CommandHandler<CadastrarOrdemServico>
        , CommandHandler<CadastrarOrdemServicoComIdentidade>
    {
        private readonly RepositorioOrdemServico repositorioOrdemServico;
        private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoCadastrarOrdemServico(RepositorioOrdemServico repositorioOrdemServico, RepositorioMicroPlanejamento repositorioMicroPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioOrdemServico = repositorioOrdemServico;
            this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        /// <summary>
        /// Validation runs before CriarNovaIdentidade, so a rejected request never asks the
        /// repository for a new identity.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarOrdemServico request, CancellationToken cancellationToken)
        {
            Atributos atributos = new(request.IdentidadeMicroPlanejamento, request.Nome, request.NomeCurto);
            IEnumerable<EventMessage>? erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null) return erros;
            IdentidadeOrdemServico identidade = await repositorioOrdemServico.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }
        /// <summary>
        /// Same flow but with the caller's identity. PreValidacao runs before the identity check,
        /// so a request that both reuses a name and reuses an identity gets
        /// NomeOrdemServicoJaExiste.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarOrdemServicoComIdentidade request, CancellationToken cancellationToken)
        {
            Atributos atributos = new(request.IdentidadeMicroPlanejamento, request.Nome, request.NomeCurto);
            IEnumerable<EventMessage>? erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null) return erros;
            IdentidadeOrdemServico identidade = new(request.Identidade);
            bool identidadeEncontrada = await repositorioOrdemServico.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeOrdemServicoJaExiste(request.Identidade));
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: name uniqueness, then
        /// micro-planning existence, then short-name uniqueness. Returns null when all of them
        /// pass.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioOrdemServico.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeOrdemServicoJaExiste(atributos.Nome.Valor));
            bool microPlanejamentoFoiEncontrado = await repositorioMicroPlanejamento.Existe(atributos.MicroPlanejamento, cancellationToken).NoSync();
            if (!microPlanejamentoFoiEncontrado)
                return Resultado.Evento(new MensagensMicroPlanejamento.Eventos.MicroPlanejamentoNaoEncontrado(atributos.MicroPlanejamento.Valor));
            // The short name is optional; when it is absent, it is neither checked for uniqueness
            // nor set on the order.
            if (atributos.NomeCurto is not null)
            {
                bool nomeCurtoFoiEncontrado = await repositorioOrdemServico.NomeCurtoExiste(atributos.NomeCurto, cancellationToken).NoSync();
                if (nomeCurtoFoiEncontrado)
                    return Resultado.Evento(new NomeCurtoOrdemServicoJaExiste(atributos.NomeCurto.Valor));
            }
            return null;
        }
        /// <summary>
        /// The creation date is taken from the clock here, in UTC, rather than from the request.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeOrdemServico identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            OrdemServico ordemServico = new(identidade, atributos.MicroPlanejamento, atributos.Nome);
            ordemServico.AlterarDataCriacao(new DataCriacaoOrdemServico(DateTime.UtcNow));
            if (atributos.NomeCurto is not null)
                ordemServico.AlterarNomeCurto(atributos.NomeCurto);
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioOrdemServico.Adicionar(ordemServico, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event reads every value back from the aggregate; NomeCurto?.Valor yields null
            // when no short name was set.
            return Resultado.Evento(
                new OrdemServicoCadastrada(
                    ordemServico.Identidade.Valor
                    , ordemServico.MicroPlanejamento.Valor
                    , ordemServico.Nome.Valor
                    , ordemServico.NomeCurto?.Valor
                    , ordemServico.DataCriacao.Valor
                )
            );
        }
        /// <summary>
        /// Wraps the raw values into domain types once; a null short name stays null instead of
        /// being wrapped.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeMicroPlanejamento MicroPlanejamento;
            public readonly NomeEntidade Nome;
            public readonly NomeCurtoEntidade? NomeCurto;
            public Atributos(int microPlanejamento, string nome, string? nomeCurto)
            {
                MicroPlanejamento = new IdentidadeMicroPlanejamento(microPlanejamento);
                Nome = new NomeEntidade(nome);
                NomeCurto = nomeCurto is { } ? new NomeCurtoEntidade(nomeCurto) : null;
            }
        }
    }
}
